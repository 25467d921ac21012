using System;

namespace DevOperate
{
    /// <summary>
    /// GPIO类型参数
    /// </summary>
    public class GPIOTypeAndParam
    {
        public GPIOTypeAndParam() { }
        public GPIOTypeAndParam(uint proid, uint index, int controlType)
        {
            this.proid = proid;
            this.index = index;
            ControlType = controlType;
        }
        /// <summary>
        /// The control the parameter is chosen with (GPIOType as a number)
        /// </summary>
        public int ControlType { get; set; }
        /// <summary>
        /// 项目ID
        /// </summary>
        public uint proid { get; set; }
        /// <summary>
        /// GPIO ID
        /// </summary>
        public uint index { get; set; }
        /// <summary>
        /// 类型
        /// </summary>
        public String Type { get; set; }
        /// <summary>
        /// 类型取值
        /// </summary>
        public String Values { get; set; }
        /// <summary>
        /// 参数ID
        /// </summary>
        public String Param { get; set; }
        /// <summary>
        /// 参数类型
        /// </summary>
        public String ParamType { get; set; }
        /// <summary>
        /// 参数值
        /// </summary>
        public String FixedVal { get; set; }
        /// <summary>
        /// 方向
        /// </summary>
        public String Side { get; set; }
        /// <summary>
        /// 值范围
        /// </summary>
        public String valrange { get; set; }
        /// <summary>
        /// 默认值
        /// </summary>
        public String defaultvalue { get; set; }
        /// <summary>
        /// 步长
        /// </summary>
        public String step { get; set; }
    }
}
