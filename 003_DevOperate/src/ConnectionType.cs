/*
 * The values start at 4, so default(ConnectionType), which is 0, names neither transport.
 */
namespace DevOperate
{
    public enum ConnectionType
    {
        UDP = 0x4,
        TCP = 0x5
    }
}
