using System;

namespace DevOperate
{
    /// <summary>
    /// 语言类型类
    /// </summary>
    public class LangType
    {
        /// <summary>
        /// 语言ID
        /// </summary>
        public String langid { get; set; }
        /// <summary>
        /// 名称
        /// </summary>
        public String tpname { get; set; }
    }
}
