using System;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;

namespace AppControl
{
    //-------------------------------------
    public class HlpItem : IItem
    {
        /// <summary>
        /// IItem.Name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 哪行数据
        /// </summary>
        public int HlpIndex { get; set; }

        /// <summary>
        /// 是否为选择生效
        /// </summary>
        public bool IsSelect { get; set; }

        /// <summary>
        /// 标记属性
        /// </summary>
        public object Tag { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        [DefaultValue("HlpItem")]
        public string Text { get; set; }

        /// <summary>
        /// 鼠标滑过的区域
        /// </summary>
        public RectangleF Rectangle { get; set; }

        /// <summary>
        /// 鼠标状态
        /// </summary>
        public ControlState MouseState { get; set; } = new ControlState();

        /// <summary>
        /// 频率，单位: Hz。
        /// </summary>
        public ushort FillWeight { get; set; }

        /// <summary>
        ///  斜率 表征度数/Hz。
        /// </summary>
        public byte Slope { get; set; }

        /// <summary>
        /// 高切或低切
        /// </summary>
        public byte Type { get; set; }

        /// <summary>
        /// 所有滤波器BYPASS
        /// </summary>
        public byte Bypass { get; set; }

        /// <summary>
        /// 可见性
        /// </summary>
        public bool Visible { get; set; }

        /// <summary>
        /// 类型。 0 表示High切，1表示Low切
        /// </summary>
        public string HorL { get; set; }

        /// <summary>
        /// 背景色
        /// </summary>
        public Color BackColor { get; set; }
    }
    //-------------------------------------
    [ListBindable(false)]
    public class HlpItemCollection : List<HlpItem>
    {
        /// <summary>
        /// Kept by the constructor and read by nothing shown in this class, so it may be null if no
        /// owner is given.
        /// </summary>
        private Control _owner;

        #region-----构造

        /// <summary>构造函数</summary>
        public HlpItemCollection(Control owner)
        {
            // The owner is stored as given; no null check is made here.
            this._owner = owner;
        }

        /// <summary>检查添加的结构在范围中是否存在</summary>
        public int GetIndexOfRange(HlpItem item)
        {
            // Returns 1 for every item, including null, and does not look at the list contents.
            return 1;
        }

        #endregion
    }
}
