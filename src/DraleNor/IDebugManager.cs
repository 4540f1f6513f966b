/*
 * Declares logging at error, normal and warning levels, each taking one message.
 */
namespace DraleNor
{
    public interface IDebugManager
    {
        void LogErrorDebug(string errorMessage);
        void LogDebug(string message);
        void LogWarningDebug(string message);
    }
}
