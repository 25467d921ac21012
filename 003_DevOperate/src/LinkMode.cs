/*
 * Mode values run from 0 upward with None at -1, so the default value is Sync, not None.
 */
namespace DevOperate
{
    public enum LinkMode
    {
        None = -1,
        Sync = 0,
        Async = 1
    }
}
