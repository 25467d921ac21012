/*
 * Severity levels numbered 0 to 4 in declaration order, so levels can be compared numerically.
 */
namespace DevOperate
{
    public enum LogLevel
    {
        DEBUG,
        INFO,
        WARN,
        ERROR,
        FATAL
    }
}
