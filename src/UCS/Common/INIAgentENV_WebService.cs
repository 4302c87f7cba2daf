/*
 * Timeout and retry settings from the WebService section of UCSAgent.ini. Each getter falls back
 * to its built-in default when the key is missing or not an integer.
 */
namespace lorrevia.com.UCS.Common
{
    public static class INIAgentENV_WebService
    {
        public static int WebServiceTimeoutMilliseconds
        {
            get
            {
                // The default of 100000 ms is 100 seconds.
                return UCSAgentINI.GetInt("WebService", "WebServiceTimeoutMilliseconds", 100000);
            }
        }
        public static int WebServiceRetryCount
        {
            get
            {
                return UCSAgentINI.GetInt("WebService", "WebServiceRetryCount", 2);
            }
        }
        public static int WebServiceRetryBaseMilliSeconds
        {
            get
            {
                return UCSAgentINI.GetInt("WebService", "WebServiceRetryBaseMilliSeconds", 500);
            }
        }
        public static int WebServiceRetryRandomMinimumValue
        {
            get
            {
                // The random range defaults to 2 through 10; nothing here checks that the minimum
                // is not above the maximum.
                return UCSAgentINI.GetInt("WebService", "WebServiceRetryRandomMinimumValue", 2);
            }
        }
        public static int WebServiceRetryRandomMaximumValue
        {
            get
            {
                return UCSAgentINI.GetInt("WebService", "WebServiceRetryRandomMaximumValue", 10);
            }
        }
    }
}
