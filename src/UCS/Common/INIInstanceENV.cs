/*
 * Reads NodeInstanceID from the Instance section, giving an empty string when it is absent.
 */
namespace lorrevia.com.UCS.Common
{
    public static class INIInstanceENV
    {
        public static string NodeInstanceID
        {
            get
            {
                return UCSAgentINI.GetString("Instance", "NodeInstanceID");
            }
        }
    }
}
