// A stand-in for the UCSWebGate2 server: it answers the library's calls from its seed data, WebGate.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using lorrevia.com.Bridge.Common;
using lorrevia.com.UCS.Common;
using lorrevia.com.UCS.WebGate;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.DependencyInjection;

namespace WebGate
{
    public class Program
    {
        static readonly string[] s_ErrorConditionNames =
            { "EventLog", "TextLog", "CPUBusy", "Custom", "DiskBusy", "DiskSpace", "PhysicalMemory", "VirtualMemory" };
        static readonly string[] s_ErrorExceptNames = { "EventLog", "TextLog" };

        public static void Main(string[] args)
        {
            string xDataPath = args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "WebGate.json");
            string xURL = args.Length > 1 ? args[1] : "http://localhost:18080";
            Program.Create(xDataPath, xURL).Run();
        }

        public static WebApplication Create(string inDataPath, string inURL)
        {
            WebGateData xData = JsonSerializer.Deserialize<WebGateData>(File.ReadAllText(inDataPath));
            string xMonitorDataPath = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(inDataPath)), "MonitorData.txt");
            WebApplicationBuilder xBuilder = WebApplication.CreateBuilder();
            xBuilder.WebHost.UseUrls(inURL);
            xBuilder.Services.ConfigureHttpJsonOptions(xOptions => xOptions.SerializerOptions.PropertyNamingPolicy = null);
            WebApplication xApp = xBuilder.Build();
            xApp.Use(async (xContext, xNext) =>
            {
                try
                {
                    if (doCheckSignature(xData, xContext.Request, xContext.Features.Get<IHttpRequestFeature>().RawTarget) == false)
                    {
                        xContext.Response.StatusCode = StatusCodes.Status401Unauthorized;
                        await xContext.Response.WriteAsync("The signature does not match.");
                        return;
                    }
                    await xNext(xContext);
                }
                catch (KeyNotFoundException ex)
                {
                    xContext.Response.StatusCode = StatusCodes.Status404NotFound;
                    await xContext.Response.WriteAsync(ex.Message);
                }
            });

            Owner doGetOwner(string inOwnerID)
            {
                return doFind(xData.Owners, xOwner => xOwner.OwnerID == inOwnerID, "owner " + inOwnerID);
            }
            Node doGetNode(string inOwnerID, string inNodeID)
            {
                return doFind(doGetOwner(inOwnerID).Nodes, xNode => xNode.NodeID == inNodeID, "node " + inNodeID);
            }

            RouteGroupBuilder x2018 = xApp.MapGroup("/UCSWebGate2/2018-09-28");
            RouteGroupBuilder x2021 = xApp.MapGroup("/UCSWebGate2/2021-10-04");
            x2018.MapGet("/Hello", () => "Hello");
            x2018.MapPost("/Owners/{inOwnerID}/Nodes/{inNodeID}/MonitorData",
                (string inOwnerID, string inNodeID, JsonMonitorRecords inRecords, HttpRequest inRequest) =>
            {
                doGetNode(inOwnerID, inNodeID);
                string xHost = Encoding.UTF8.GetString(Convert.FromBase64String(inRequest.Headers["x-abm-host"]));
                JsonMonitorRecords_Result xResult = new JsonMonitorRecords_Result();
                try
                {
                    lock (xData)
                    {
                        File.AppendAllLines(xMonitorDataPath,
                            inRecords.MonitorRecords.Select(xRecord => inOwnerID + "\t" + inNodeID + "\t" + xHost + "\t" + xRecord));
                    }
                    xResult.ReturnCD = ProcessReturnCDCode.Complete;
                }
                catch (Exception)
                {
                    xResult.ReturnCD = ProcessReturnCDCode.FailSaveWebServer;
                }
                return xResult;
            });
            x2018.MapGet("/Owners/{inOwnerID}/Endpoints", (string inOwnerID, HttpRequest inRequest) =>
            {
                Owner xOwner = doGetOwner(inOwnerID);
                int xEndpointTypeNumber = int.Parse(inRequest.Query["EndpointTypeNumber"]);
                int xWatchLocationTypeNumber = int.Parse(inRequest.Query["WatchLocationTypeNumber"]);
                return new JsonOwnerEndpoints
                {
                    EndpointDefineNumber = xOwner.EndpointDefineNumber,
                    EndpointInfos = xOwner.Endpoints
                        .Where(xEndpoint => xEndpoint.EndpointTypeNumber == xEndpointTypeNumber && xEndpoint.WatchLocationTypeNumber == xWatchLocationTypeNumber)
                        .Select(xEndpoint => xEndpoint.EncodeString).ToArray(),
                };
            });
            x2018.MapPost("/Owners/{inOwnerID}/Nodes/{inNodeID}/INIFile",
                (string inOwnerID, string inNodeID, JsonINIFileStrings_Upload inUpload) =>
            {
                Node xNode = doGetNode(inOwnerID, inNodeID);
                lock (xNode)
                {
                    xNode.INIFile = new JsonINIFileStrings
                    {
                        INIFileUploadNumber = xNode.INIFile.INIFileUploadNumber + 1,
                        INIFileStrings = inUpload.INIFileStrings,
                    };
                    return new JsonINIFileStrings_Upload_Result { INIFileUploadNumber = xNode.INIFile.INIFileUploadNumber };
                }
            });
            x2018.MapGet("/Owners/{inOwnerID}/Nodes/{inNodeID}/INIFile",
                (string inOwnerID, string inNodeID) => doGetNode(inOwnerID, inNodeID).INIFile);
            x2018.MapGet("/Owners/{inOwnerCD}/Nodes/{inNodeCD}/DownloadStrings", (string inOwnerCD, string inNodeCD) =>
            {
                Owner xOwner = doFind(xData.Owners, xItem => xItem.OwnerCD == inOwnerCD, "owner " + inOwnerCD);
                Node xNode = doFind(xOwner.Nodes, xItem => xItem.NodeCD == inNodeCD, "node " + inNodeCD);
                return new JsonDownloadStrings { DownloadStrings = xNode.DownloadStrings };
            });
            x2018.MapGet("/Owners/{inOwnerID}/Nodes/{inNodeID}/Instances/{inInstanceID}/Primary",
                (string inOwnerID, string inNodeID, string inInstanceID) =>
                    new JsonIsPrimary { IsPrimary = doGetNode(inOwnerID, inNodeID).PrimaryInstanceID == inInstanceID });
            x2018.MapGet("/Owners/{inOwnerID}/Nodes/{inNodeID}/DefineNumbers", (string inOwnerID, string inNodeID) =>
            {
                Owner xOwner = doGetOwner(inOwnerID);
                Node xNode = doGetNode(inOwnerID, inNodeID);
                return new JsonDefineNumbers
                {
                    INIFileUploadNumber = xNode.INIFile.INIFileUploadNumber,
                    NodeDefineNumbers = new int[] { xNode.ErrorConditionDefineNumber, xNode.ErrorExceptDefineNumber },
                    OwnerDefineNumbers = new int[] { xOwner.ErrorConditionDefineNumber, xOwner.ErrorExceptDefineNumber },
                };
            });
            x2021.MapGet("/Owners/{inOwnerID}/ErrorConditionInfos",
                (string inOwnerID) => doGetErrorConditionInfos(doGetOwner(inOwnerID)));
            x2021.MapGet("/Owners/{inOwnerID}/Nodes/{inNodeID}/ErrorConditionInfos",
                (string inOwnerID, string inNodeID) => doGetErrorConditionInfos(doGetNode(inOwnerID, inNodeID)));
            x2018.MapGet("/Owners/{inOwnerID}/ErrorExceptInfos",
                (string inOwnerID) => doGetErrorExceptInfos(doGetOwner(inOwnerID)));
            x2018.MapGet("/Owners/{inOwnerID}/Nodes/{inNodeID}/ErrorExceptInfos",
                (string inOwnerID, string inNodeID) => doGetErrorExceptInfos(doGetNode(inOwnerID, inNodeID)));
            x2018.MapGet("/MORelay", (HttpRequest inRequest) =>
            {
                JsonMORelay xJsonMORelay = new JsonMORelay { OwnerID = string.Empty, OwnerCD = string.Empty, NodeID = string.Empty };
                foreach (Owner xOwner in xData.Owners)
                {
                    foreach (Node xNode in xOwner.Nodes.Where(xItem => xItem.MOKeyword == inRequest.Query["MOKeyword"]))
                    {
                        xJsonMORelay = new JsonMORelay { OwnerID = xOwner.OwnerID, OwnerCD = xOwner.OwnerCD, NodeID = xNode.NodeID };
                    }
                }
                return xJsonMORelay;
            });
            return xApp;
        }

        static bool doCheckSignature(WebGateData inData, HttpRequest inRequest, string inRawTarget)
        {
            string xAccessID = inRequest.Headers["x-abm-accessid"];
            string xOwnerCD = inRequest.Headers["x-abm-owner"];
            string xSecretAccessKey;
            if (xAccessID == "#agent")
            {
                xSecretAccessKey = doFind(inData.Owners, xOwner => xOwner.OwnerCD == xOwnerCD, "owner " + xOwnerCD).Password;
            }
            else
            {
                xSecretAccessKey = doFind(inData.Users, xUser => xUser.UserCD == xAccessID, "user " + xAccessID).Password;
            }
            string xStringToSign = inRequest.Method + "\n" + inRawTarget + "\n" + inRequest.Headers["x-abm-date"];
            byte[] xSignature = HMACSHA256.HashData(Encoding.UTF8.GetBytes(xSecretAccessKey), Encoding.UTF8.GetBytes(xStringToSign));
            return Convert.ToBase64String(xSignature) == inRequest.Headers["x-abm-signature"];
        }

        static T doFind<T>(IEnumerable<T> inItems, Func<T, bool> inMatch, string inWhat)
        {
            return inItems.FirstOrDefault(inMatch) ?? throw new KeyNotFoundException("Unknown " + inWhat);
        }

        static JsonErrorConditionInfos doGetErrorConditionInfos(ErrorInfos inErrorInfos)
        {
            return new JsonErrorConditionInfos
            {
                DefineNumber = inErrorInfos.ErrorConditionDefineNumber,
                ErrorConditionString = doJoinLists(inErrorInfos.ErrorConditions, s_ErrorConditionNames),
            };
        }
        static JsonErrorExceptInfos doGetErrorExceptInfos(ErrorInfos inErrorInfos)
        {
            return new JsonErrorExceptInfos
            {
                DefineNumber = inErrorInfos.ErrorExceptDefineNumber,
                ErrorExceptString = doJoinLists(inErrorInfos.ErrorExcepts, s_ErrorExceptNames),
            };
        }
        static string doJoinLists(Dictionary<string, string[]> inLists, string[] inNames)
        {
            BSTRX xPlain = new BSTRX(inNames.Length);
            for (int ai = 0; ai < inNames.Length; ai++)
            {
                string[] xItems = inLists.GetValueOrDefault(inNames[ai], new string[0]);
                BSTRX xJoinXML = new BSTRX(xItems.Length);
                for (int aj = 0; aj < xItems.Length; aj++)
                {
                    xJoinXML[aj] = xItems[aj];
                }
                xPlain[ai] = xJoinXML.JoinXML;
            }
            return xPlain.Plain;
        }
    }

    public class WebGateData
    {
        public List<User> Users
        {
            get;
            set;
        }
        public List<Owner> Owners
        {
            get;
            set;
        }
    }

    public class User
    {
        public string UserCD
        {
            get;
            set;
        }
        public string Password
        {
            get;
            set;
        }
    }

    public class ErrorInfos
    {
        public int ErrorConditionDefineNumber
        {
            get;
            set;
        }
        public Dictionary<string, string[]> ErrorConditions
        {
            get;
            set;
        } = new Dictionary<string, string[]>();
        public int ErrorExceptDefineNumber
        {
            get;
            set;
        }
        public Dictionary<string, string[]> ErrorExcepts
        {
            get;
            set;
        } = new Dictionary<string, string[]>();
    }

    public class Owner : ErrorInfos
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
        public string Password
        {
            get;
            set;
        }
        public int EndpointDefineNumber
        {
            get;
            set;
        }
        public List<Endpoint> Endpoints
        {
            get;
            set;
        }
        public List<Node> Nodes
        {
            get;
            set;
        }
    }

    public class Node : ErrorInfos
    {
        public string NodeID
        {
            get;
            set;
        }
        public string NodeCD
        {
            get;
            set;
        }
        public string MOKeyword
        {
            get;
            set;
        }
        public string[] DownloadStrings
        {
            get;
            set;
        }
        public string PrimaryInstanceID
        {
            get;
            set;
        }
        public JsonINIFileStrings INIFile = new JsonINIFileStrings { INIFileStrings = new string[0] };
    }

    public class Endpoint : WebEndpoint
    {
        public int EndpointTypeNumber
        {
            get;
            set;
        }
        public int WatchLocationTypeNumber
        {
            get;
            set;
        }
    }
}
