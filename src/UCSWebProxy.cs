/*
 * Wraps the web gate REST calls used by the agent and turns their failures into return values
 * instead of exceptions. Each public operation runs a private do-method in a retry loop. The
 * do-method clears LastException, opens a fresh UCSWebGateClient for one request, and parses the
 * JSON reply into out values. On any exception it stores the error in LastException and logs a
 * warning. The loop makes one try plus up to RetryCount more, sleeping a random multiple of the
 * base interval between them. After a false or failure result, callers read LastException or
 * ResultMessage to learn why. WebEndpoint decodes the endpoint strings returned by
 * GetOwnerEndpoints.
 */
using System;
using System.Collections.Generic;
using lorrevia.com.Bridge.Common;
using lorrevia.com.Bridge.Json;
using lorrevia.com.UCS.Common;
using lorrevia.com.UCS.Resource;

namespace lorrevia.com.UCS.WebGate
{
    public class UCSWebProxy : DisposeBase
    {
        BRGLogWriter m_BRGLogWriter;
        /// <summary>
        /// Lazily takes the first registered log writer; while it is null, doSetMessage only
        /// records the exception and writes no log.
        /// </summary>
        public BRGLogWriter BRGLogWriter
        {
            get
            {
                if (m_BRGLogWriter == null)
                {
                    m_BRGLogWriter = BRGLogWriter.FirstBRGLogWriter;
                }
                return m_BRGLogWriter;
            }
        }
        UCSResource m_UCSResource;
        /// <summary>
        /// Resource set named after the client class, passed to the log writer so message 1000 can
        /// be resolved.
        /// </summary>
        public UCSResource MyResource
        {
            get
            {
                if (m_UCSResource == null)
                {
                    m_UCSResource = new UCSResource("UCSWebGateClient");
                }
                return m_UCSResource;
            }
        }
        /// <summary>
        /// Holds the error of the latest attempt only; each do-method resets it to null first, so
        /// after a retry succeeds it is null even though earlier tries failed.
        /// </summary>
        public Exception LastException
        {
            get;
            private set;
        }
        public string ResultMessage
        {
            get
            {
                return UserException.GetExceptionMessage(LastException);
            }
        }
        /// <summary>
        /// Reads LastException.Message directly, so it throws NullReferenceException when no
        /// failure has been recorded.
        /// </summary>
        public string ResultMessage_Exception_Short
        {
            get
            {
                return LastException.Message;
            }
        }

        /// <summary>
        /// Number of extra tries after the first; 0 or a negative value means a single try.
        /// </summary>
        int m_RetryCount;
        public int RetryCount
        {
            get
            {
                return m_RetryCount;
            }
            set
            {
                m_RetryCount = value;
            }
        }
        /// <summary>
        /// These field defaults are replaced in the constructor by the web service configuration
        /// values.
        /// </summary>
        int m_RetryIntervalBaseMilliSeconds = 500;
        public int RetryIntervalBaseMilliSeconds
        {
            get
            {
                return m_RetryIntervalBaseMilliSeconds;
            }
            set
            {
                m_RetryIntervalBaseMilliSeconds = value;
            }
        }
        int m_RetryRandomMinimumValue = 2;
        public int RetryRandomMinimumValue
        {
            get
            {
                return m_RetryRandomMinimumValue;
            }
            set
            {
                m_RetryRandomMinimumValue = value;
            }
        }
        int m_RetryRandomMaximumValue = 10;
        public int RetryRandomMaximumValue
        {
            get
            {
                return m_RetryRandomMaximumValue;
            }
            set
            {
                m_RetryRandomMaximumValue = value;
            }
        }
        System.Random m_Random;
        /// <summary>
        /// Random.Next excludes its upper bound, hence the +1 that makes the maximum reachable.
        /// With minimum 2, maximum 10 and base 500, the sleep is one of 1000, 1500, … 5000 ms. The
        /// minimum must not exceed the maximum, or Next throws. A fresh Random is created on first
        /// use and kept for later reads.
        /// </summary>
        public int RetryIntervalMilliSeconds
        {
            get
            {
                if (m_Random == null)
                {
                    m_Random = new System.Random();
                }
                return m_Random.Next(m_RetryRandomMinimumValue, m_RetryRandomMaximumValue + 1) * m_RetryIntervalBaseMilliSeconds;
            }
        }

        WebProxyInfoLevelServer m_WebProxyInfoLevelServer;
        /// <summary>
        /// Created on first access and kept for the life of this proxy.
        /// </summary>
        internal WebProxyInfoLevelServer WebProxyInfoLevelServer
        {
            get
            {
                if (m_WebProxyInfoLevelServer == null)
                {
                    m_WebProxyInfoLevelServer = new WebProxyInfoLevelServer();
                }
                return m_WebProxyInfoLevelServer;
            }
        }

        /// <summary>
        /// Registers doRelease with the dispose base, then loads the retry settings from the web
        /// service configuration.
        /// </summary>
        public UCSWebProxy()
        {
            base.AddRelease(doRelease);
            m_RetryCount = INIAgentENV_WebService.WebServiceRetryCount;
            m_RetryIntervalBaseMilliSeconds = INIAgentENV_WebService.WebServiceRetryBaseMilliSeconds;
            m_RetryRandomMinimumValue = INIAgentENV_WebService.WebServiceRetryRandomMinimumValue;
            m_RetryRandomMaximumValue = INIAgentENV_WebService.WebServiceRetryRandomMaximumValue;
        }
        void doRelease()
        {
        }

        void doClearMessage()
        {
            this.LastException = null;
        }
        /// <summary>
        /// Keeps the exception for callers, then logs its message as warning 1000 when a log writer
        /// exists.
        /// </summary>
        void doSetMessage(Exception inException)
        {
            this.LastException = inException;
            if (this.BRGLogWriter == null)
            {
                return;
            }
            this.BRGLogWriter.WriteLogWarningMessage(MyResource, 1000, UserException.GetExceptionMessage(LastException));
        }

        /// <summary>
        /// Prefixes the older API version path and fills {0}, {1}… from the arguments. For
        /// "/Owners/{0}/Endpoints" with "A1", the result is that prefix followed by
        /// "/Owners/A1/Endpoints".
        /// </summary>
        string doGetURI(string inURI, params string[] inArguments)
        {
            return "/UCSWebGate2/2018-09-28" + string.Format(inURI, inArguments);
        }
        /// <summary>
        /// Same as doGetURI but with the newer API version prefix; only doGetErrorConditions uses
        /// it.
        /// </summary>
        string doGetURI2(string inURI, params string[] inArguments)
        {
            return "/UCSWebGate2/2021-10-04" + string.Format(inURI, inArguments);
        }
        /// <summary>
        /// Retry pattern shared by the public methods. With RetryCount 3 there are up to four tries
        /// and three sleeps; there is no sleep after the last failed try. Returns false with
        /// LastException set to the final error.
        /// </summary>
        public bool Hello()
        {
            for (int ai = 0; ; ai++)
            {
                if (doHello() == true)
                {
                    return true;
                }
                if (ai >= this.RetryCount)
                {
                    break;
                }
                System.Threading.Thread.Sleep(this.RetryIntervalMilliSeconds);
            }
            return false;
        }

        /// <summary>
        /// Any exception from client creation or the GET counts as failure; no reply body is read.
        /// </summary>
        bool doHello()
        {
            doClearMessage();
            try
            {
                using (UCSWebGateClient ucWebGateClient = UCSWebGateClient.GetUCSWebGateClient4Agent())
                {
                    ucWebGateClient.Get(doGetURI("/Hello"));
                }
                return true;
            }
            catch (Exception ex)
            {
                doSetMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Same retry loop, but each try builds its client from the given host, port and
        /// credentials.
        /// </summary>
        public bool Hello(string inFQDN, int inPort, string inOwnerCD, string inWebServicePassword)
        {
            for (int ai = 0; ; ai++)
            {
                if (doHello(inFQDN, inPort, inOwnerCD, inWebServicePassword) == true)
                {
                    return true;
                }
                if (ai >= this.RetryCount)
                {
                    break;
                }
                System.Threading.Thread.Sleep(this.RetryIntervalMilliSeconds);
            }
            return false;
        }

        bool doHello(string inFQDN, int inPort, string inOwnerCD, string inWebServicePassword)
        {
            doClearMessage();
            try
            {
                // The factory still throws when the configured owner code is empty, which this try
                // turns into a failed attempt.
                using (UCSWebGateClient ucWebGateClient = UCSWebGateClient.GetUCSWebGateClient4Agent(inFQDN, inPort, inOwnerCD, inWebServicePassword))
                {
                    ucWebGateClient.Get(doGetURI("/Hello"));
                }
                return true;
            }
            catch (Exception ex)
            {
                doSetMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Only a Retry result is retried; Complete, SaveException and Ignore are returned at once.
        /// Retry is returned when every try ended in Retry.
        /// </summary>
        public WriteMonitor2Result WriteMonitor2(string inWriteOwnerID, string[] inMonitorRecords)
        {
            for (int ai = 0; ; ai++)
            {
                WriteMonitor2Result xWriteMonitorResult = doWriteMonitor2(inWriteOwnerID, inMonitorRecords);
                if (xWriteMonitorResult != WriteMonitor2Result.Retry)
                {
                    return xWriteMonitorResult;
                }
                if (ai >= this.RetryCount)
                {
                    break;
                }
                System.Threading.Thread.Sleep(this.RetryIntervalMilliSeconds);
            }
            return WriteMonitor2Result.Retry;
        }
        /// <summary>
        /// The owner ID comes from the caller, while the node ID always comes from the agent
        /// configuration.
        /// </summary>
        WriteMonitor2Result doWriteMonitor2(string inWriteOwnerID, string[] inMonitorRecords)
        {
            doClearMessage();
            try
            {
                JsonMonitorRecords xJsonMonitorRecords = new JsonMonitorRecords();
                xJsonMonitorRecords.MonitorRecords = inMonitorRecords;

                using (UCSWebGateClient ucWebGateClient = UCSWebGateClient.GetUCSWebGateClient4Agent())
                {
                    JsonMonitorRecords_Result xJsonMonitorRecords_Result = JsonMonitorRecords_Result.GetObject(ucWebGateClient.Post(doGetURI("/Owners/{0}/Nodes/{1}/MonitorData", inWriteOwnerID, INIAgentENV.NodeID), xJsonMonitorRecords).Content);
                    if (xJsonMonitorRecords_Result.ReturnCD == ProcessReturnCDCode.Complete)
                    {
                        return WriteMonitor2Result.Complete;
                    }
                    // A server FailRetry gives Retry with LastException left null, unlike an
                    // exception, which also gives Retry but records the error.
                    if (xJsonMonitorRecords_Result.ReturnCD == ProcessReturnCDCode.FailRetry)
                    {
                        return WriteMonitor2Result.Retry;
                    }
                    if (xJsonMonitorRecords_Result.ReturnCD == ProcessReturnCDCode.FailSaveWebServer)
                    {
                        return WriteMonitor2Result.SaveException;
                    }

                    // Any ReturnCD other than the three handled codes is reported as Ignore, so it
                    // is not retried.
                    return WriteMonitor2Result.Ignore;
                }
            }
            catch (Exception ex)
            {
                doSetMessage(ex);
                return WriteMonitor2Result.Retry;
            }
        }

        /// <summary>
        /// The out values start as -1 and an empty array, and are overwritten by each try, so after
        /// total failure they hold -1 and an empty array.
        /// </summary>
        public bool GetOwnerEndpoints(string inTargetOwnerID, int inDefineNumber_Endpoint, EndpointTypeCode inEndpointType, WatchLocationTypeCode inWatchLocationType, out int outDefineNumber_Endpoint, out WebEndpoint[] outWebEndpoints)
        {
            outDefineNumber_Endpoint = -1;
            outWebEndpoints = new WebEndpoint[0];
            for (int ai = 0; ; ai++)
            {
                if (doGetOwnerEndpoints(inTargetOwnerID, inDefineNumber_Endpoint, inEndpointType, inWatchLocationType, out outDefineNumber_Endpoint, out outWebEndpoints) == true)
                {
                    return true;
                }
                if (ai >= this.RetryCount)
                {
                    break;
                }
                System.Threading.Thread.Sleep(this.RetryIntervalMilliSeconds);
            }
            return false;
        }
        bool doGetOwnerEndpoints(string inTargetOwnerID, int inDefineNumber_Endpoint, EndpointTypeCode inEndpointType, WatchLocationTypeCode inWatchLocationType, out int outDefineNumber_Endpoint, out WebEndpoint[] outWebEndpoints)
        {
            doClearMessage();
            outDefineNumber_Endpoint = -1;
            outWebEndpoints = new WebEndpoint[0];
            try
            {
                using (UCSWebGateClient ucWebGateClient = UCSWebGateClient.GetUCSWebGateClient4Agent())
                {
                    Dictionary<string, string> xParameters = new Dictionary<string, string>();
                    // Enum values are sent as their integer numbers, not their names.
                    xParameters.Add("EndpointDefineNumber", inDefineNumber_Endpoint.ToString());
                    xParameters.Add("EndpointTypeNumber", ((int)inEndpointType).ToString());
                    xParameters.Add("WatchLocationTypeNumber", ((int)inWatchLocationType).ToString());
                    JsonOwnerEndpoints xJsonOwnerEndpoints = JsonOwnerEndpoints.GetObject(ucWebGateClient.Get(doGetURI("/Owners/{0}/Endpoints", inTargetOwnerID), xParameters).Content);
                    outDefineNumber_Endpoint = xJsonOwnerEndpoints.EndpointDefineNumber;
                    // This conversion runs inside the try, so a null list or a malformed endpoint
                    // string makes the attempt fail and be retried.
                    outWebEndpoints = doGetWebEndpoints(xJsonOwnerEndpoints.EndpointInfos);
                }
                return true;
            }
            catch (Exception ex)
            {
                doSetMessage(ex);
                return false;
            }
        }
        /// <summary>
        /// Builds one WebEndpoint per string, keeping the server's order; an empty array gives an
        /// empty result.
        /// </summary>
        WebEndpoint[] doGetWebEndpoints(string[] inWebEndpointStrings)
        {
            WebEndpoint[] xWebEndpoint = new WebEndpoint[inWebEndpointStrings.Length];
            for (int ai = 0; ai < inWebEndpointStrings.Length; ai++)
            {
                xWebEndpoint[ai] = new WebEndpoint(inWebEndpointStrings[ai]);
            }
            return xWebEndpoint;
        }

        /// <summary>
        /// Posts the given INI lines for the configured owner and node; outUploadNumber receives
        /// the number the server assigns, or -1 when all tries fail.
        /// </summary>
        public bool UploadINIFile(string[] inINIFileStrings, out int outUploadNumber)
        {
            outUploadNumber = -1;
            for (int ai = 0; ; ai++)
            {
                if (doUploadINIFile(inINIFileStrings, out outUploadNumber) == true)
                {
                    return true;
                }
                if (ai >= this.RetryCount)
                {
                    break;
                }
                System.Threading.Thread.Sleep(this.RetryIntervalMilliSeconds);
            }
            return false;
        }
        bool doUploadINIFile(string[] inINIFileStrings, out int outUploadNumber)
        {
            outUploadNumber = -1;
            doClearMessage();
            try
            {
                JsonINIFileStrings_Upload xObject2Json = new JsonINIFileStrings_Upload();
                xObject2Json.INIFileStrings = inINIFileStrings;
                using (UCSWebGateClient ucWebGateClient = UCSWebGateClient.GetUCSWebGateClient4Agent())
                {
                    JsonINIFileStrings_Upload_Result xJsonINIFileStrings_Upload_Result = JsonINIFileStrings_Upload_Result.GetObject(ucWebGateClient.Post(doGetURI("/Owners/{0}/Nodes/{1}/INIFile", INIAgentENV.OwnerID, INIAgentENV.NodeID), xObject2Json).Content);
                    outUploadNumber = xJsonINIFileStrings_Upload_Result.INIFileUploadNumber;
                }
                return true;
            }
            catch (Exception ex)
            {
                doSetMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Fetches the stored INI lines for the configured owner and node, with -1 and an empty
        /// array after total failure.
        /// </summary>
        public bool GetINIFile(out int outUploadNumber, out string[] outINIFileStrings)
        {
            outUploadNumber = -1;
            outINIFileStrings = new string[0];
            for (int ai = 0; ; ai++)
            {
                if (doGetINIFile(out outUploadNumber, out outINIFileStrings) == true)
                {
                    return true;
                }
                if (ai >= this.RetryCount)
                {
                    break;
                }
                System.Threading.Thread.Sleep(this.RetryIntervalMilliSeconds);
            }
            return false;
        }
        bool doGetINIFile(out int outUploadNumber, out string[] outINIFileStrings)
        {
            outUploadNumber = -1;
            outINIFileStrings = new string[0];
            doClearMessage();
            try
            {
                using (UCSWebGateClient ucWebGateClient = UCSWebGateClient.GetUCSWebGateClient4Agent())
                {
                    JsonINIFileStrings xJsonINIFileStrings = JsonINIFileStrings.GetObject(ucWebGateClient.Get(doGetURI("/Owners/{0}/Nodes/{1}/INIFile", INIAgentENV.OwnerID, INIAgentENV.NodeID)).Content);
                    outUploadNumber = xJsonINIFileStrings.INIFileUploadNumber;
                    outINIFileStrings = xJsonINIFileStrings.INIFileStrings;
                }
                return true;
            }
            catch (Exception ex)
            {
                doSetMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Uses explicit user credentials instead of the agent identity; outDownloadStrings is an
        /// empty array after total failure.
        /// </summary>
        public bool GetDownloadStrings(string inFQDN, int inPort, string inUserCD, string inPassword, string inOwnerCD, string inNodeCD, out string[] outDownloadStrings)
        {
            for (int ai = 0; ; ai++)
            {
                if (doGetDownloadStrings(inFQDN, inPort, inUserCD, inPassword, inOwnerCD, inNodeCD, out outDownloadStrings) == true)
                {
                    return true;
                }
                if (ai >= this.RetryCount)
                {
                    break;
                }
                System.Threading.Thread.Sleep(this.RetryIntervalMilliSeconds);
            }
            return false;
        }
        bool doGetDownloadStrings(string inFQDN, int inPort, string inUserCD, string inPassword, string inOwnerCD, string inNodeCD, out string[] outDownloadStrings)
        {
            doClearMessage();
            outDownloadStrings = new string[0];
            try
            {
                // Built directly rather than through the agent factory, so the configured owner
                // code check does not apply and BadRequest2Throw keeps its default.
                using (UCSWebGateClient ucWebGateClient = new UCSWebGateClient(inFQDN, inPort, inUserCD, inPassword))
                {
                    JsonDownloadStrings xJsonDownloadStrings = JsonDownloadStrings.GetObject(ucWebGateClient.Get(doGetURI("/Owners/{0}/Nodes/{1}/DownloadStrings", inOwnerCD, inNodeCD)).Content);
                    outDownloadStrings = xJsonDownloadStrings.DownloadStrings;
                }
                return true;
            }
            catch (Exception ex)
            {
                doSetMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// outIsPrimary stays true when every try fails, so callers must check the return value
        /// before trusting it.
        /// </summary>
        public bool GetIsPrimary(out bool outIsPrimary)
        {
            outIsPrimary = true;
            for (int ai = 0; ; ai++)
            {
                if (doGetIsPrimary(out outIsPrimary) == true)
                {
                    return true;
                }
                if (ai >= this.RetryCount)
                {
                    break;
                }
                System.Threading.Thread.Sleep(this.RetryIntervalMilliSeconds);
            }
            return false;
        }
        bool doGetIsPrimary(out bool outIsPrimary)
        {
            doClearMessage();
            outIsPrimary = true;
            try
            {
                using (UCSWebGateClient ucWebGateClient = UCSWebGateClient.GetUCSWebGateClient4Agent())
                {
                    JsonIsPrimary xJsonIsPrimary = JsonIsPrimary.GetObject(ucWebGateClient.Get(doGetURI("/Owners/{0}/Nodes/{1}/Instances/{2}/Primary", INIAgentENV.OwnerID, INIAgentENV.NodeID, INIInstanceENV.NodeInstanceID)).Content);
                    outIsPrimary = xJsonIsPrimary.IsPrimary;
                }
                return true;
            }
            catch (Exception ex)
            {
                doSetMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Each out number is -1 unless a try succeeds.
        /// </summary>
        public bool GetDefineNumbers(out int outINIFileUploadNumber, out int outDefineNumber_Node_ErrorCondition, out int outDefineNumber_Node_ErrorExcept, out int outDefineNumber_Owner_ErrorCondition, out int outDefineNumber_Owner_ErrorExcept)
        {
            outINIFileUploadNumber = -1;
            outDefineNumber_Node_ErrorCondition = -1;
            outDefineNumber_Node_ErrorExcept = -1;
            outDefineNumber_Owner_ErrorCondition = -1;
            outDefineNumber_Owner_ErrorExcept = -1;
            int[] xDefineNumbers_Node = new int[0];
            int[] xDefineNumbers_Owner = new int[0];
            for (int ai = 0; ; ai++)
            {
                if (doGetDefineNumbers(out outINIFileUploadNumber, out xDefineNumbers_Node, out xDefineNumbers_Owner) == true)
                {
                    // Index 0 holds the error condition number and index 1 the error except
                    // number. This indexing runs outside the do-method's try, so an array with
                    // fewer than two entries throws from here instead of returning false.
                    outDefineNumber_Node_ErrorCondition = xDefineNumbers_Node[0];
                    outDefineNumber_Node_ErrorExcept = xDefineNumbers_Node[1];
                    outDefineNumber_Owner_ErrorCondition = xDefineNumbers_Owner[0];
                    outDefineNumber_Owner_ErrorExcept = xDefineNumbers_Owner[1];
                    return true;
                }
                if (ai >= this.RetryCount)
                {
                    break;
                }
                System.Threading.Thread.Sleep(this.RetryIntervalMilliSeconds);
            }
            return false;
        }
        bool doGetDefineNumbers(out int outINIFileUploadNumber, out int[] outDefineNumbers_Node, out int[] outDefineNumbers_Owner)
        {
            doClearMessage();
            outINIFileUploadNumber = -1;
            outDefineNumbers_Node = new int[0];
            outDefineNumbers_Owner = new int[0];
            try
            {
                using (UCSWebGateClient ucWebGateClient = UCSWebGateClient.GetUCSWebGateClient4Agent())
                {
                    JsonDefineNumbers xJsonDefineNumbers = JsonDefineNumbers.GetObject(ucWebGateClient.Get(doGetURI("/Owners/{0}/Nodes/{1}/DefineNumbers", INIAgentENV.OwnerID, INIAgentENV.NodeID)).Content);
                    outINIFileUploadNumber = xJsonDefineNumbers.INIFileUploadNumber;
                    outDefineNumbers_Node = xJsonDefineNumbers.NodeDefineNumbers;
                    outDefineNumbers_Owner = xJsonDefineNumbers.OwnerDefineNumbers;
                }
                return true;
            }
            catch (Exception ex)
            {
                doSetMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// The server returns one encoded string, which is split on success into eight lists, in
        /// the order of the out parameters. All lists stay empty and the number stays -1 when every
        /// try fails.
        /// </summary>
        public bool GetErrorConditions(string inNodeID, out int outDefineNumber, out string[] outErrorConditionStrings_EventLog, out string[] outErrorConditionStrings_TextLog, out string[] outErrorConditionStrings_CPUBusy, out string[] outErrorConditionStrings_Custom, out string[] outErrorConditionStrings_DiskBusy, out string[] outErrorConditionStrings_DiskSpace, out string[] outErrorConditionStrings_PhysicalMemory, out string[] outErrorConditionStrings_VirtualMemory)
        {
            outDefineNumber = -1;
            outErrorConditionStrings_EventLog = new string[0];
            outErrorConditionStrings_TextLog = new string[0];
            outErrorConditionStrings_CPUBusy = new string[0];
            outErrorConditionStrings_Custom = new string[0];
            outErrorConditionStrings_DiskBusy = new string[0];
            outErrorConditionStrings_DiskSpace = new string[0];
            outErrorConditionStrings_PhysicalMemory = new string[0];
            outErrorConditionStrings_VirtualMemory = new string[0];
            for (int ai = 0; ; ai++)
            {
                string xErrorConditionString;
                if (doGetErrorConditions(inNodeID, out outDefineNumber, out xErrorConditionString) == true)
                {
                    // The outer Plain string holds eight slots. Each slot is itself a
                    // JoinXML-encoded list, decoded separately. This parsing is outside the
                    // do-method's try, so its errors are not retried.
                    BSTRX xBSTRX = new BSTRX(xErrorConditionString, BSTRX.StringStyle.Plain);
                    outErrorConditionStrings_EventLog = new BSTRX(xBSTRX[0], BSTRX.StringStyle.JoinXML).Items;
                    outErrorConditionStrings_TextLog = new BSTRX(xBSTRX[1], BSTRX.StringStyle.JoinXML).Items;
                    outErrorConditionStrings_CPUBusy = new BSTRX(xBSTRX[2], BSTRX.StringStyle.JoinXML).Items;
                    outErrorConditionStrings_Custom = new BSTRX(xBSTRX[3], BSTRX.StringStyle.JoinXML).Items;
                    outErrorConditionStrings_DiskBusy = new BSTRX(xBSTRX[4], BSTRX.StringStyle.JoinXML).Items;
                    outErrorConditionStrings_DiskSpace = new BSTRX(xBSTRX[5], BSTRX.StringStyle.JoinXML).Items;
                    outErrorConditionStrings_PhysicalMemory = new BSTRX(xBSTRX[6], BSTRX.StringStyle.JoinXML).Items;
                    outErrorConditionStrings_VirtualMemory = new BSTRX(xBSTRX[7], BSTRX.StringStyle.JoinXML).Items;
                    return true;
                }
                if (ai >= this.RetryCount)
                {
                    break;
                }
                System.Threading.Thread.Sleep(this.RetryIntervalMilliSeconds);
            }
            return false;
        }
        bool doGetErrorConditions(string inNodeID, out int outDefineNumber, out string outErrorConditionString)
        {
            doClearMessage();
            outDefineNumber = -1;
            outErrorConditionString = string.Empty;
            try
            {
                string xURI;
                // inNodeID only picks the form: null or empty asks for owner-wide conditions; any
                // other value asks for the configured INIAgentENV.NodeID, not the passed value.
                if (string.IsNullOrEmpty(inNodeID) == true)
                {
                    xURI = doGetURI2("/Owners/{0}/ErrorConditionInfos", INIAgentENV.OwnerID);
                }
                else
                {
                    xURI = doGetURI2("/Owners/{0}/Nodes/{1}/ErrorConditionInfos", INIAgentENV.OwnerID, INIAgentENV.NodeID);
                }

                Dictionary<string, string> xParameters = new Dictionary<string, string>();
                // Sends InCustomWatch as "True" (bool.TrueString) on both paths.
                xParameters.Add("InCustomWatch", bool.TrueString);

                using (UCSWebGateClient ucWebGateClient = UCSWebGateClient.GetUCSWebGateClient4Agent())
                {
                    JsonErrorConditionInfos xJsonErrorConditionInfos = JsonErrorConditionInfos.GetObject(ucWebGateClient.Get(xURI, xParameters).Content);
                    outDefineNumber = xJsonErrorConditionInfos.DefineNumber;
                    outErrorConditionString = xJsonErrorConditionInfos.ErrorConditionString;
                }

                return true;
            }
            catch (Exception ex)
            {
                doSetMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Two-slot version of GetErrorConditions: slot 0 is the event log list and slot 1 the text
        /// log list.
        /// </summary>
        public bool GetErrorExcepts(string inNodeID, out int outDefineNumber, out string[] outErrorExceptStrings_EventLog, out string[] outErrorExceptStrings_TextLog)
        {
            outDefineNumber = -1;
            outErrorExceptStrings_EventLog = new string[0];
            outErrorExceptStrings_TextLog = new string[0];
            for (int ai = 0; ; ai++)
            {
                string xErrorExceptString;
                if (doGetErrorExcepts(inNodeID, out outDefineNumber, out xErrorExceptString) == true)
                {
                    BSTRX xBSTRX = new BSTRX(xErrorExceptString, BSTRX.StringStyle.Plain);
                    outErrorExceptStrings_EventLog = new BSTRX(xBSTRX[0], BSTRX.StringStyle.JoinXML).Items;
                    outErrorExceptStrings_TextLog = new BSTRX(xBSTRX[1], BSTRX.StringStyle.JoinXML).Items;
                    return true;
                }
                if (ai >= this.RetryCount)
                {
                    break;
                }
                System.Threading.Thread.Sleep(this.RetryIntervalMilliSeconds);
            }
            return false;
        }
        bool doGetErrorExcepts(string inNodeID, out int outDefineNumber, out string outErrorExceptString)
        {
            doClearMessage();
            outDefineNumber = -1;
            outErrorExceptString = string.Empty;
            try
            {
                string xURI;
                // Same owner-or-node choice as doGetErrorConditions, but on the older version path
                // and with no extra request parameters.
                if (string.IsNullOrEmpty(inNodeID) == true)
                {
                    xURI = doGetURI("/Owners/{0}/ErrorExceptInfos", INIAgentENV.OwnerID);
                }
                else
                {
                    xURI = doGetURI("/Owners/{0}/Nodes/{1}/ErrorExceptInfos", INIAgentENV.OwnerID, INIAgentENV.NodeID);
                }

                using (UCSWebGateClient ucWebGateClient = UCSWebGateClient.GetUCSWebGateClient4Agent())
                {
                    JsonErrorExceptInfos xJsonErrorExceptInfos = JsonErrorExceptInfos.GetObject(ucWebGateClient.Get(xURI).Content);
                    outDefineNumber = xJsonErrorExceptInfos.DefineNumber;
                    outErrorExceptString = xJsonErrorExceptInfos.ErrorExceptString;
                }

                return true;
            }
            catch (Exception ex)
            {
                doSetMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Only Exception triggers a retry in GetMORelay; NotFound is a definite answer.
        /// </summary>
        public enum GetMORelayResult
        {
            Found = 100,
            NotFound = 200,
            Exception = 900,
        }
        /// <summary>
        /// Looks up owner and node for an MO keyword, retrying only when the request itself failed.
        /// </summary>
        public GetMORelayResult GetMORelay(string inMOKeyword, out string outOwnerID, out string outOwnerCD, out string outNodeID)
        {
            outOwnerID = string.Empty;
            outOwnerCD = string.Empty;
            outNodeID = string.Empty;
            for (int ai = 0; ; ai++)
            {
                GetMORelayResult xGetMORelayResult = doGetMORelay(inMOKeyword, out outOwnerID, out outOwnerCD, out outNodeID);
                if (xGetMORelayResult != GetMORelayResult.Exception)
                {
                    return xGetMORelayResult;
                }
                if (ai >= this.RetryCount)
                {
                    break;
                }
                System.Threading.Thread.Sleep(this.RetryIntervalMilliSeconds);
            }
            return GetMORelayResult.Exception;
        }
        GetMORelayResult doGetMORelay(string inMOKeyword, out string outOwnerID, out string outOwnerCD, out string outNodeID)
        {
            doClearMessage();
            outOwnerID = string.Empty;
            outOwnerCD = string.Empty;
            outNodeID = string.Empty;
            try
            {
                Dictionary<string, string> xParameters = new Dictionary<string, string>();
                xParameters.Add("MOKeyword", inMOKeyword);

                using (UCSWebGateClient ucWebGateClient = UCSWebGateClient.GetUCSWebGateClient4Agent())
                {
                    JsonMORelay xJsonMORelay = JsonMORelay.GetObject(ucWebGateClient.Get(doGetURI("/MORelay"), xParameters).Content);
                    outOwnerID = xJsonMORelay.OwnerID;
                    outOwnerCD = xJsonMORelay.OwnerCD;
                    outNodeID = xJsonMORelay.NodeID;
                    // An empty or missing owner ID in the reply means NotFound; the other out
                    // values still carry whatever the reply held.
                    if (string.IsNullOrEmpty(outOwnerID) == true)
                    {
                        return GetMORelayResult.NotFound;
                    }
                    else
                    {
                        return GetMORelayResult.Found;
                    }
                }
            }
            catch (Exception ex)
            {
                doSetMessage(ex);
                return GetMORelayResult.Exception;
            }
        }

    }

    /// <summary>
    /// Endpoint description whose fields travel as one Plain BSTRX string of six items: owner ID,
    /// owner code, node ID, display endpoint, use endpoint and the user agent flag.
    /// </summary>
    public class WebEndpoint
    {
        public string OwnerID
        {
            get;
            set;
        }
        public string OwnerCD
        {
            get;
            set;
        }
        public string NodeID
        {
            get;
            set;
        }
        public string ForDisplayEndpoint
        {
            get;
            set;
        }
        public string ForUseEndpoint
        {
            get;
            set;
        }
        public bool UseHTTPUserAgent
        {
            get;
            set;
        }
        /// <summary>
        /// The getter writes the flag with bool.ToString ("True"/"False"), which the setter's
        /// bool.Parse reads back, so a value survives a round trip.
        /// </summary>
        public string EncodeString
        {
            get
            {
                return new BSTRX(6)
                {
                    [0] = this.OwnerID,
                    [1] = this.OwnerCD,
                    [2] = this.NodeID,
                    [3] = this.ForDisplayEndpoint,
                    [4] = this.ForUseEndpoint,
                    [5] = this.UseHTTPUserAgent.ToString(),
                }.Plain;
            }
            set
            {
                BSTRX xBSTRX = new BSTRX(value, BSTRX.StringStyle.Plain);
                this.OwnerID = xBSTRX[0];
                this.OwnerCD = xBSTRX[1];
                this.NodeID = xBSTRX[2];
                this.ForDisplayEndpoint = xBSTRX[3];
                this.ForUseEndpoint = xBSTRX[4];
                // A string with only five items leaves UseHTTPUserAgent false. A sixth item must
                // parse as a boolean, or bool.Parse throws FormatException.
                if (xBSTRX.Items.Length > 5)
                {
                    this.UseHTTPUserAgent = bool.Parse(xBSTRX[5]);
                }
                else
                {
                    this.UseHTTPUserAgent = false;
                }
            }
        }

        /// <summary>
        /// Starts every text field as empty rather than null; UseHTTPUserAgent keeps its false
        /// default.
        /// </summary>
        public WebEndpoint()
        {
            OwnerID = string.Empty;
            OwnerCD = string.Empty;
            NodeID = string.Empty;
            ForDisplayEndpoint = string.Empty;
            ForUseEndpoint = string.Empty;
        }
        /// <summary>
        /// All fields come from the decoded string through the EncodeString setter, which throws on
        /// a bad flag item.
        /// </summary>
        public WebEndpoint(string inEncodeString)
        {
            EncodeString = inEncodeString;
        }
    }
}
