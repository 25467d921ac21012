using System;

namespace DevOperate
{
    /// <summary>
    /// 设备列表实体类
    /// </summary>
    public class DevList
    {
        /// <summary>
        /// 项目ID
        /// </summary>
        public uint proId { get; set; }
        /// <summary>
        /// 设备名
        /// </summary>
        public String devname { get; set; }
        /// <summary>
        /// 使能
        /// </summary>
        public String enable { get; set; }
        /// <summary>
        /// 厂商编码
        /// </summary>
        public String company { get; set; }
        /// <summary>
        /// 接口类型
        /// </summary>
        public DevInterface devinterface { get; set; }
        /// <summary>
        /// 设备类型
        /// </summary>
        public int devtype { get; set; }
        /// <summary>
        /// 网络协议ID
        /// </summary>
        public int netProID { get; set; }
        /// <summary>
        /// tp文本句柄
        /// </summary>
        public String tptext { get; set; }
        /// <summary>
        /// 界面(lbl)文本句柄
        ///</summary>
        public String lbltext { get; set; }
        /// <summary>
        /// 文字字典存储ID
        /// </summary>
        public int texttype { get; set; }
        /// <summary>
        /// 文件计算方式
        /// </summary>
        public String EnCompQFun { get; set; }
        /// <summary>
        /// 通道参数共享
        /// </summary>
        public uint chnParamShared { get; set; }
        /// <summary>
        /// 设备扩展类型
        /// </summary>
        public String extension { get; set; }
        /// <summary>
        /// 参数数组下标起始值
        /// </summary>
        public uint FirSample { get; set; }
    }
}
