using System;

namespace DevOperate
{
    /// <summary>
    /// Maps a project's module and channel to a component index; mdindex is ushort, so values stay
    /// within 0 to 65535.
    /// </summary>
    public class ModIndex
    {
        /// <summary>
        /// 项目ID
        /// </summary>
        public uint proid { get; set; }
        /// <summary>
        /// 组件索引
        /// </summary>
        public ushort mdindex { get; set; }
        /// <summary>
        /// 组件名
        /// </summary>
        public String module { get; set; }
        /// <summary>
        ///  通道
        /// </summary>
        public String channel { get; set; }
        /// <summary>
        /// Unsigned sequence field, so it holds no negative values.
        /// </summary>
        public uint xh { get; set; }
        /// <summary>
        /// 启用
        /// </summary>
        public String enable { get; set; }
        /// <summary>
        /// 文字类型编号
        /// </summary>
        public int texttype { get; set; }
    }
}
