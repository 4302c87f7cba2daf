/*
 * Outcome codes, implicitly numbered 0, 1 and 2 starting from Complete.
 */
namespace lorrevia.com.UCS.Common
{
    public enum ProcessReturnCDCode
    {
        Complete,
        FailRetry,
        FailSaveWebServer,
    }
}
