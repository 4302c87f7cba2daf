/*
 * Runs UCSWebProxy calls against the in-process WebGate server that WebGateFixture starts, and
 * checks the results against that server's seed data. xUnit makes a new test class instance, and
 * so a new proxy, for every test. The fixture and the server state behind it are shared by the
 * whole class, so tests that change server state compare against values they read first rather
 * than against fixed numbers.
 */
using System;
using System.IO;
using lorrevia.com.UCS.Common;
using lorrevia.com.UCS.WebGate;
using Xunit;

namespace UCSWebGateClient.Tests
{
    public class UCSWebProxyTests : IClassFixture<WebGateFixture>
    {
        WebGateFixture m_WebGate;
        /// <summary>
        /// The proxy is built without arguments, so calls that take no server or credentials use
        /// its own defaults. The fixture starts the server at the INIAgentENV.WebGate FQDN and
        /// port, the same values the credential tests pass explicitly.
        /// </summary>
        UCSWebProxy m_Proxy = new UCSWebProxy();

        public UCSWebProxyTests(WebGateFixture inWebGate)
        {
            m_WebGate = inWebGate;
        }

        [Fact]
        public void Hello()
        {
            Assert.True(m_Proxy.Hello(), m_Proxy.ResultMessage);
        }

        [Fact]
        public void HelloWithCredentials()
        {
            Assert.True(m_Proxy.Hello(INIAgentENV.WebGate.FQDN, INIAgentENV.WebGate.Port, "owner01", "owner01-secret"), m_Proxy.ResultMessage);
        }

        [Fact]
        public void WrongPasswordFailsAndWritesWarning()
        {
            // The stub recomputes the HMAC-SHA256 signature from the stored password and answers
            // 401 when it differs. The proxy should then return false, keep the exception, start
            // ResultMessage with the status code and write a warning to the fixture's log file.
            Assert.False(m_Proxy.Hello(INIAgentENV.WebGate.FQDN, INIAgentENV.WebGate.Port, "owner01", "wrong"));
            Assert.NotNull(m_Proxy.LastException);
            Assert.StartsWith("401", m_Proxy.ResultMessage);
            Assert.Contains("\tWARNING\tUCSWebGateClient-1000\tThe request to UCSWebGate failed: " + m_Proxy.ResultMessage,
                File.ReadAllText(m_WebGate.LogFilePath));
        }

        [Fact]
        public void WriteMonitor2()
        {
            // The stub appends one tab-separated line per record: owner, node, host and record,
            // where host is the base64-decoded x-abm-host header. This expects node N0001 and the
            // machine name. Because lines are appended, the exact match holds only while nothing
            // else writes monitor data to the fixture's folder.
            Assert.Equal(WriteMonitor2Result.Complete, m_Proxy.WriteMonitor2("O0001", new[] { "cpu 12", "mem 40" }));
            Assert.Equal(new[] { "O0001\tN0001\t" + Environment.MachineName + "\tcpu 12", "O0001\tN0001\t" + Environment.MachineName + "\tmem 40" },
                File.ReadAllLines(Path.Combine(m_WebGate.DataFolder, "MonitorData.txt")));
        }

        [Fact]
        public void GetOwnerEndpoints()
        {
            int xDefineNumber;
            WebEndpoint[] xWebEndpoints;
            // The stub keeps only endpoints whose type and watch-location numbers both match, here
            // Https and Inside, and returns their encoded strings with the owner's define number.
            // Exactly one seeded endpoint is expected to pass the filter.
            Assert.True(m_Proxy.GetOwnerEndpoints("O0001", 0, EndpointTypeCode.Https, WatchLocationTypeCode.Inside, out xDefineNumber, out xWebEndpoints));
            Assert.Equal(7, xDefineNumber);
            WebEndpoint xWebEndpoint = Assert.Single(xWebEndpoints);
            Assert.Equal(new object[] { "O0001", "owner01", "N0001", "Intranet mail", "https://mail.local/", true },
                new object[] { xWebEndpoint.OwnerID, xWebEndpoint.OwnerCD, xWebEndpoint.NodeID, xWebEndpoint.ForDisplayEndpoint, xWebEndpoint.ForUseEndpoint, xWebEndpoint.UseHTTPUserAgent });
        }

        [Fact]
        public void UploadINIFileThenGetINIFile()
        {
            int xBefore;
            int xUploadNumber;
            int xAfter;
            string[] xINIFileStrings;
            // The upload counter lives in the shared server, and each upload sets it to the
            // previous value plus one. For example, a before value of 3 must give 4 for both the
            // upload and the later read.
            Assert.True(m_Proxy.GetINIFile(out xBefore, out xINIFileStrings));
            Assert.True(m_Proxy.UploadINIFile(new[] { "[Agent]", "OwnerID=O0001" }, out xUploadNumber));
            Assert.True(m_Proxy.GetINIFile(out xAfter, out xINIFileStrings));
            Assert.Equal(xBefore + 1, xUploadNumber);
            Assert.Equal(xUploadNumber, xAfter);
            Assert.Equal(new[] { "[Agent]", "OwnerID=O0001" }, xINIFileStrings);
        }

        [Fact]
        public void GetDownloadStrings()
        {
            string[] xDownloadStrings;
            // The stub looks up owner01 and node01 by their CD codes rather than their IDs.
            Assert.True(m_Proxy.GetDownloadStrings(INIAgentENV.WebGate.FQDN, INIAgentENV.WebGate.Port, "user01", "user01-secret", "owner01", "node01", out xDownloadStrings));
            Assert.Equal(new[] { "UCSAgent.msi", "UCSAgent.ini" }, xDownloadStrings);
        }

        [Fact]
        public void GetIsPrimary()
        {
            bool xIsPrimary;
            // The stub answers true only when the node's primary instance ID equals the instance
            // ID in the request path.
            Assert.True(m_Proxy.GetIsPrimary(out xIsPrimary));
            Assert.True(xIsPrimary);
        }

        [Fact]
        public void GetDefineNumbers()
        {
            int[] xNumbers = new int[5];
            int xUploadNumber;
            string[] xINIFileStrings;
            Assert.True(m_Proxy.GetINIFile(out xUploadNumber, out xINIFileStrings));
            // The upload number is read first because another test may have raised it. The stub
            // sends the node's condition and except define numbers (21, 22) before the owner's
            // (11, 12). These match the numbers the error tests get with and without a node ID.
            Assert.True(m_Proxy.GetDefineNumbers(out xNumbers[0], out xNumbers[1], out xNumbers[2], out xNumbers[3], out xNumbers[4]));
            Assert.Equal(new[] { xUploadNumber, 21, 22, 11, 12 }, xNumbers);
        }

        [Fact]
        public void GetErrorConditions()
        {
            int xDefineNumber;
            string[][] xLists = new string[8][];
            // A null node ID asks for the owner's lists, and N0001 for that node's. The stub fills
            // the eight lists in the order EventLog, TextLog, CPUBusy, Custom, DiskBusy,
            // DiskSpace, PhysicalMemory, VirtualMemory, with an empty list for any name not
            // seeded. The angle brackets and ampersand check that values survive the XML joining.
            Assert.True(m_Proxy.GetErrorConditions(null, out xDefineNumber, out xLists[0], out xLists[1], out xLists[2], out xLists[3], out xLists[4], out xLists[5], out xLists[6], out xLists[7]));
            Assert.Equal(11, xDefineNumber);
            Assert.Equal(new[] { new[] { "System<Error>", "Application & Disk" }, new string[0], new[] { "90" }, new string[0], new string[0], new string[0], new string[0], new string[0] }, xLists);
            Assert.True(m_Proxy.GetErrorConditions("N0001", out xDefineNumber, out xLists[0], out xLists[1], out xLists[2], out xLists[3], out xLists[4], out xLists[5], out xLists[6], out xLists[7]));
            Assert.Equal(21, xDefineNumber);
            Assert.Equal(new[] { new string[0], new string[0], new string[0], new string[0], new string[0], new[] { "C: 10%" }, new string[0], new[] { "80" } }, xLists);
        }

        [Fact]
        public void GetErrorExcepts()
        {
            int xDefineNumber;
            string[] xEventLog;
            string[] xTextLog;
            // This uses the same owner-versus-node split, but only the EventLog and TextLog lists
            // are returned.
            Assert.True(m_Proxy.GetErrorExcepts(null, out xDefineNumber, out xEventLog, out xTextLog));
            Assert.Equal(new object[] { 12, new string[0], new[] { "DEBUG" } }, new object[] { xDefineNumber, xEventLog, xTextLog });
            Assert.True(m_Proxy.GetErrorExcepts("N0001", out xDefineNumber, out xEventLog, out xTextLog));
            Assert.Equal(new object[] { 22, new[] { "Event 7036" }, new string[0] }, new object[] { xDefineNumber, xEventLog, xTextLog });
        }

        [Fact]
        public void GetMORelay()
        {
            string xOwnerID;
            string xOwnerCD;
            string xNodeID;
            // The stub scans every node of every owner and keeps the last one whose MOKeyword
            // matches. With no match it returns empty owner, code and node IDs, which the test
            // expects to come back as NotFound.
            Assert.Equal(UCSWebProxy.GetMORelayResult.Found, m_Proxy.GetMORelay("mo-osaka", out xOwnerID, out xOwnerCD, out xNodeID));
            Assert.Equal(new[] { "O0001", "owner01", "N0002" }, new[] { xOwnerID, xOwnerCD, xNodeID });
            Assert.Equal(UCSWebProxy.GetMORelayResult.NotFound, m_Proxy.GetMORelay("mo-nowhere", out xOwnerID, out xOwnerCD, out xNodeID));
        }

        [Fact]
        public void WebEndpointEncodeStringReadsBack()
        {
            WebEndpoint xWebEndpoint = new WebEndpoint
            {
                OwnerID = "O0001",
                OwnerCD = "owner01",
                NodeID = "N0002",
                ForDisplayEndpoint = "Public site",
                ForUseEndpoint = "http://www.example.com/?a=1&b=<2>",
                UseHTTPUserAgent = true,
            };
            // The endpoint is rebuilt from its encoded string and the two encodings are compared,
            // so a URL containing &, < and > must survive the round trip.
            WebEndpoint xReadBack = new WebEndpoint(xWebEndpoint.EncodeString);
            Assert.Equal(xWebEndpoint.EncodeString, xReadBack.EncodeString);
            Assert.True(xReadBack.UseHTTPUserAgent);
        }
    }
}
