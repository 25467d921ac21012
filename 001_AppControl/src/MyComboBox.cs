using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace AppControl
{
    /// <summary>
    /// 下拉框: SelectId 即 SelectedIndex; 选中项改变时触发 SelectIdChanged, 文本改变时触发 MyTextChanged。
    /// ItemsArray 以字符串数组读写所有项。DropDownEnable 为 Enter 时不可选择。
    /// </summary>
    public class MyComboBox : ComboBox
    {
        public MyComboBox()
        {
            DropDownStyle = ComboBoxStyle.DropDownList;
        }

        public event EventHandler SelectIdChanged;
        public event EventHandler MyTextChanged;

        public int SelectId { get { return SelectedIndex; } set { SelectedIndex = value < Items.Count ? value : -1; } }

        public string[] ItemsArray
        {
            get { return Items.Cast<object>().Select(Convert.ToString).ToArray(); }
            set { Items.Clear(); if (value != null) Items.AddRange(value.Select(v => (object)(v ?? "")).ToArray()); }
        }

        public bool Border { get; set; } = true;
        public BorderStyle BorderStyle { get; set; }
        public DisplayStyle DisplayStyle { get; set; }
        public TextBoxMode DropDownEnable { get { return Enabled ? TextBoxMode.KeyDown : TextBoxMode.Enter; } set { Enabled = value != TextBoxMode.Enter; } }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            SelectIdChanged?.Invoke(this, e);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            MyTextChanged?.Invoke(this, e);
        }
    }

    /// <summary>
    /// 右键菜单: 公共字段 item1..item12 等由宿主创建; SelectIndex 为当前选中 (高亮) 项的序号;
    /// SelectedItem 记录右键时所指的控点。
    /// </summary>
    public class MyContextMenuStrip : ContextMenuStrip
    {
        public ToolStripMenuItem item1, item2, item3, item4, item5, item6, item7, item8, item9, item10, item11, item12;
        public ToolStripMenuItem item1_gain, item2_gain, item3_gain, item7_q, item8_q;

        public object SelectedItem { get; set; }
        public int AllItemsHeight { get; set; }
        public int AllItemsWidth { get; set; }

        /// <summary>当前高亮项的序号, 没有时为 -1</summary>
        public int SelectIndex
        {
            get
            {
                for (int i = 0; i < Items.Count; i++)
                    if (Items[i].Selected) return i;
                return -1;
            }
        }

        /// <summary>以控件文本为菜单标题</summary>
        public void InitialByText(string text)
        {
            Text = text;
        }
    }
}
