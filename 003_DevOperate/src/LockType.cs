/*
 * Three lock targets numbered 0 to 2, so input is the default value.
 */
namespace DevOperate
{
    /// <summary>
    /// 锁定类型
    /// </summary>
    internal enum LockType
    {
        input = 0,
        output = 1,
        route = 2
    }
}
