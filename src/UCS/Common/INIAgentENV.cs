/*
 * Read-only accessors for the Agent and WebGate sections of UCSAgent.ini. Each getter looks the
 * value up again through UCSAgentINI, which reads the file only once per process. A missing key
 * comes back as an empty string, and Port as 0.
 */
namespace lorrevia.com.UCS.Common
{
    public static class INIAgentENV
    {
        public static string OwnerID
        {
            get
            {
                // The section and key names are matched case-insensitively by UCSAgentINI.
                return UCSAgentINI.GetString("Agent", "OwnerID");
            }
        }
        public static string OwnerCD
        {
            get
            {
                return UCSAgentINI.GetString("Agent", "OwnerCD");
            }
        }
        public static string NodeID
        {
            get
            {
                return UCSAgentINI.GetString("Agent", "NodeID");
            }
        }
        public static string WebServicePassword
        {
            get
            {
                return UCSAgentINI.GetString("Agent", "WebServicePassword");
            }
        }

        public static class WebGate
        {
            public static string FQDN
            {
                get
                {
                    return UCSAgentINI.GetString("WebGate", "FQDN");
                }
            }
            public static int Port
            {
                get
                {
                    // Port is 0 when the key is absent or is not an integer.
                    return UCSAgentINI.GetInt("WebGate", "Port", 0);
                }
            }
        }
    }
}
