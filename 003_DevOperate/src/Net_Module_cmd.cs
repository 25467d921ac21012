/*
 * Request codes 0x01 to 0x04. No code is 0, so default(Net_Module_cmd) matches no command.
 */
namespace DevOperate
{
    public enum Net_Module_cmd
    {
     

        NET_MODULE_CMD_SET = 0x01,            //设置命令
        NET_MODULE_CMD_GET = 0x02,            //读取命令
        NET_MODULE_CMD_RESET = 0x03,          //重置命令
        NET_MODULE_CMD_SEARCH = 0x04,          //设备搜索   

    }
}
