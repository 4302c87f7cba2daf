/*
 * Builds REST clients for the web gate service on top of UCSRestClient. The agent factory takes
 * host, port, owner code and password from the agent configuration. It refuses to build a client
 * when no owner code is configured, fixes the access ID to "#agent" and sets BadRequest2Throw. Its
 * AddHttpHeader override adds an x-abm-host header holding the machine name in Base64, which is
 * computed once and cached in a static field.
 */
using lorrevia.com.Bridge.Common;
using lorrevia.com.UCS.Common;
using lorrevia.com.UCS.Resource;
using lorrevia.com.UCS.Rest;

namespace lorrevia.com.UCS.WebGate
{
    public class UCSWebGateClient : UCSRestClient
    {
        public static UCSWebGateClient GetUCSWebGateClient4Agent()
        {
            return UCSWebGateClient.GetUCSWebGateClient4Agent(
                INIAgentENV.WebGate.FQDN, INIAgentENV.WebGate.Port, INIAgentENV.OwnerCD, INIAgentENV.WebServicePassword);
        }
        /// <summary>
        /// The empty check reads the configured INIAgentENV.OwnerCD, not inOwnerCD, so it throws
        /// UserException without agent configuration even when explicit arguments are passed.
        /// </summary>
        public static UCSWebGateClient GetUCSWebGateClient4Agent(string inFQDN, int inPort, string inOwnerCD, string inWebServicePassword)
        {
            if (INIAgentENV.OwnerCD.Length == 0)
            {
                throw new UserException("Not Install Agent Configuration");
            }
            return new UCSWebGateClient(inFQDN, inPort, inOwnerCD, "#agent", inWebServicePassword)
            {
                BadRequest2Throw = true
            };
        }
        /// <summary>
        /// Null until first read; HostName_Base64 then stores the encoded name and reuses it.
        /// </summary>
        private static string s_HostName_Base64;
        public static string HostName_Base64
        {
            get
            {
                if (UCSWebGateClient.s_HostName_Base64 == null)
                {
                    UCSWebGateClient.s_HostName_Base64 =
                        ConvertMethod.String2Base64_UTF8(BRGEnvironments.ComputerName);
                }
                return UCSWebGateClient.s_HostName_Base64;
            }
        }
        public UCSWebGateClient(string inFQDN, int inPort, string inPrimaryOwner, string inAccessID,
            string inSecretAccessKey)
            : base(inFQDN, inPort, INIAgentENV_WebService.WebServiceTimeoutMilliseconds, inPrimaryOwner, inAccessID,
                inSecretAccessKey)
        {
        }
        /// <summary>
        /// Builds a client with no primary owner, using the given access ID and key directly.
        /// </summary>
        public UCSWebGateClient(string inFQDN, int inPort, string inAccessID, string inSecretAccessKey)
            : base(
                inFQDN, inPort, INIAgentENV_WebService.WebServiceTimeoutMilliseconds, inAccessID, inSecretAccessKey)
        {

        }

        protected override void AddHttpHeader()
        {
            base.AddHttpHeader();
            // Runs after the base headers so the host header is added to the same request message.
            HttpRequestMessage.Headers.Add("x-abm-host", UCSWebGateClient.HostName_Base64);
        }
    }
}
