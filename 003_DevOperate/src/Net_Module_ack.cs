/*
 * Each reply code is the matching Net_Module_cmd code with bit 0x80 set, for example SET 0x01
 * becomes 0x81.
 */
namespace DevOperate
{
    public enum Net_Module_ack
    {
        NET_MODULE_ACK_SET = 0x81,            //设置应答
        NET_MODULE_ACK_GET = 0x82,            //读取应答
        NET_MODULE_ACK_RESET = 0x83,          //重置应答
        NET_MODULE_ACK_SEARCH = 0x84,          //设备搜索应答
    }
}
