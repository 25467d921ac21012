namespace DevOperate
{
    public enum Net_Module_Type
    {

        /// <summary>
        /// Module working modes run from 0x00 to 0x03 and map to a single byte.
        /// </summary>
        NET_MODULE_TYPE_TCP_S = 0x00, //服务器 --- 服务端口
        NET_MODULE_TYPE_TCP_C = 0x01, //客户端 --- 目的IP和端口
        NET_MODULE_TYPE_UDP_S = 0x02, //服务器 --- 监听端口
        NET_MODULE_TYPE_UDP_C = 0x03, //客户端 --- 目的IP和端口
    }
}
