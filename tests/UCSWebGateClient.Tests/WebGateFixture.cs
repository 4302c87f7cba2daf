/*
 * Runs the WebGate server in-process as a shared xUnit class fixture, using a temporary copy of
 * its seed data.
 */
using System;
using System.IO;
using lorrevia.com.Bridge.Common;
using lorrevia.com.UCS.Common;
using Microsoft.AspNetCore.Builder;

namespace UCSWebGateClient.Tests
{
    public class WebGateFixture : IDisposable
    {
        public string DataFolder
        {
            get;
            private set;
        }
        public string LogFilePath
        {
            get;
            private set;
        }
        WebApplication m_WebGate;

        public WebGateFixture()
        {
            DataFolder = Directory.CreateTempSubdirectory("WebGate").FullName;
            // The server writes MonitorData.txt beside its data file, so copying the file here
            // keeps the monitor output in this folder.
            File.Copy(Path.Combine(AppContext.BaseDirectory, "WebGate.json"), Path.Combine(DataFolder, "WebGate.json"));
            LogFilePath = Path.Combine(DataFolder, "Agent.log");
            new BRGLogWriter(LogFilePath);
            m_WebGate = WebGate.Program.Create(Path.Combine(DataFolder, "WebGate.json"),
                "http://" + INIAgentENV.WebGate.FQDN + ":" + INIAgentENV.WebGate.Port);
            // Blocks until the server has started, so no test sends a request before it can
            // answer.
            m_WebGate.StartAsync().Wait();
        }

        public void Dispose()
        {
            m_WebGate.StopAsync().Wait();
            // The server is stopped first, then the whole folder is deleted, including the data
            // copy, the monitor output and the log.
            Directory.Delete(DataFolder, true);
        }
    }
}
