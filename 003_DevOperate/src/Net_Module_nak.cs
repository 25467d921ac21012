/*
 * Rejection codes 0xC0 to 0xC2 don't follow the command numbering: SEARCH is 0xC0 although its
 * command is 0x04.
 */
namespace DevOperate
{
    public enum Net_Module_nak
    {
        NET_MODULE_NAK_SEARCH = 0xC0,           //设备搜索NAK
        NET_MODULE_NAK_SET = 0xC1,              //设置NAK
        NET_MODULE_NAK_GET = 0xC2               //读取NAK
    }
}
