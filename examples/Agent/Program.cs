/*
 * A command-line client that picks one call on UCSWebProxy from the first argument, passes it the
 * rest of the arguments by position, prints what comes back, and turns the outcome into an exit
 * code. A log writer is created before anything else, and the proxy is disposed when Main leaves.
 * Each command sets xResult. When it is false, the proxy's ResultMessage is printed and the
 * process returns 1; otherwise it returns 0.
 */
using System;
using System.IO;
using System.Linq;
using lorrevia.com.Bridge.Common;
using lorrevia.com.UCS.Common;
using lorrevia.com.UCS.WebGate;

namespace Agent
{
    public class Program
    {
        public static int Main(string[] args)
        {
            // The writer is not kept in a variable. Constructing it is enough, because it
            // registers itself as the shared first log writer when none exists yet, writing to
            // Agent.log in the current directory.
            new BRGLogWriter(Path.Combine(Directory.GetCurrentDirectory(), "Agent.log"));
            // The using block disposes the proxy on every way out, including the exception thrown
            // for an unknown command.
            using (UCSWebProxy xProxy = new UCSWebProxy())
            {
                bool xResult;
                // args[0] names the command, and each case reads its own fixed positions from the
                // arguments that follow.
                switch (args[0])
                {
                    case "hello":
                        // If there is any argument after the command, four are used (a string, an
                        // integer, then two strings); with none, the parameterless overload is
                        // called.
                        xResult = args.Length > 1 ? xProxy.Hello(args[1], int.Parse(args[2]), args[3], args[4]) : xProxy.Hello();
                        Console.WriteLine(xResult);
                        break;
                    case "write-monitor":
                        // Every argument after the first operand goes in as one array, so
                        // "write-monitor A b c" calls WriteMonitor2("A", ["b", "c"]).
                        WriteMonitor2Result xWriteMonitor2Result = xProxy.WriteMonitor2(args[1], args.Skip(2).ToArray());
                        Console.WriteLine(xWriteMonitor2Result);
                        // Only Complete counts as success, so any other value gives exit code 1.
                        xResult = xWriteMonitor2Result == WriteMonitor2Result.Complete;
                        break;
                    case "endpoints":
                        int xDefineNumber;
                        WebEndpoint[] xWebEndpoints;
                        // The command-line order differs from the parameter order: args[4] is the
                        // integer, while args[2] and args[3] are enum names (or numeric strings)
                        // for Enum.Parse, which is case-sensitive. For example: "endpoints O Https
                        // Inside 3".
                        xResult = xProxy.GetOwnerEndpoints(args[1], int.Parse(args[4]), Enum.Parse<EndpointTypeCode>(args[2]),
                            Enum.Parse<WatchLocationTypeCode>(args[3]), out xDefineNumber, out xWebEndpoints);
                        Console.WriteLine(xDefineNumber);
                        foreach (WebEndpoint xWebEndpoint in xWebEndpoints)
                        {
                            // Prints one line per endpoint, with its six fields separated by " |
                            // ".
                            Console.WriteLine(string.Join(" | ", xWebEndpoint.OwnerID, xWebEndpoint.OwnerCD, xWebEndpoint.NodeID,
                                xWebEndpoint.ForDisplayEndpoint, xWebEndpoint.ForUseEndpoint, xWebEndpoint.UseHTTPUserAgent));
                        }
                        break;
                    case "upload-ini":
                        int xUploadNumber;
                        // All lines of the file named by args[1] are read first, so a missing file
                        // throws before the proxy is called.
                        xResult = xProxy.UploadINIFile(File.ReadAllLines(args[1]), out xUploadNumber);
                        Console.WriteLine(xUploadNumber);
                        break;
                    case "get-ini":
                        string[] xINIFileStrings;
                        // This reuses xUploadNumber from the upload-ini case, since every case
                        // shares the switch block's scope; the out argument assigns it here.
                        xResult = xProxy.GetINIFile(out xUploadNumber, out xINIFileStrings);
                        Console.WriteLine(xUploadNumber);
                        doWriteLines(xINIFileStrings);
                        break;
                    case "download-strings":
                        string[] xDownloadStrings;
                        xResult = xProxy.GetDownloadStrings(args[1], int.Parse(args[2]), args[3], args[4], args[5], args[6], out xDownloadStrings);
                        doWriteLines(xDownloadStrings);
                        break;
                    case "is-primary":
                        bool xIsPrimary;
                        xResult = xProxy.GetIsPrimary(out xIsPrimary);
                        Console.WriteLine(xIsPrimary);
                        break;
                    case "define-numbers":
                        int[] xNumbers = new int[5];
                        // Each array element is passed directly as an out target, filling
                        // positions 0 to 4 in parameter order.
                        xResult = xProxy.GetDefineNumbers(out xNumbers[0], out xNumbers[1], out xNumbers[2], out xNumbers[3], out xNumbers[4]);
                        Console.WriteLine("INIFileUploadNumber: " + xNumbers[0] + "\nNode ErrorCondition: " + xNumbers[1]
                            + "\nNode ErrorExcept: " + xNumbers[2] + "\nOwner ErrorCondition: " + xNumbers[3] + "\nOwner ErrorExcept: " + xNumbers[4]);
                        break;
                    case "error-conditions":
                        string[][] xConditions = new string[8][];
                        // ElementAtOrDefault yields null when no second argument is given, so
                        // unlike the other commands this operand is optional.
                        xResult = xProxy.GetErrorConditions(args.ElementAtOrDefault(1), out xDefineNumber, out xConditions[0], out xConditions[1],
                            out xConditions[2], out xConditions[3], out xConditions[4], out xConditions[5], out xConditions[6], out xConditions[7]);
                        Console.WriteLine(xDefineNumber);
                        // The names match xConditions by index, eight names for the eight out
                        // arrays, and each list is printed under its name.
                        doWriteLists(new[] { "EventLog", "TextLog", "CPUBusy", "Custom", "DiskBusy", "DiskSpace", "PhysicalMemory", "VirtualMemory" }, xConditions);
                        break;
                    case "error-excepts":
                        string[][] xExcepts = new string[2][];
                        xResult = xProxy.GetErrorExcepts(args.ElementAtOrDefault(1), out xDefineNumber, out xExcepts[0], out xExcepts[1]);
                        Console.WriteLine(xDefineNumber);
                        doWriteLists(new[] { "EventLog", "TextLog" }, xExcepts);
                        break;
                    case "mo-relay":
                        string xOwnerID, xOwnerCD, xNodeID;
                        UCSWebProxy.GetMORelayResult xGetMORelayResult = xProxy.GetMORelay(args[1], out xOwnerID, out xOwnerCD, out xNodeID);
                        Console.WriteLine(xGetMORelayResult + "\n" + xOwnerID + "\n" + xOwnerCD + "\n" + xNodeID);
                        // Every result except Exception counts as success and exits 0 without
                        // printing ResultMessage.
                        xResult = xGetMORelayResult != UCSWebProxy.GetMORelayResult.Exception;
                        break;
                    default:
                        // This exception leaves Main unhandled after the proxy is disposed, so the
                        // return-1 path below does not run for it.
                        throw new ArgumentException("Unknown command: " + args[0]);
                }
                if (xResult == false)
                {
                    Console.WriteLine(xProxy.ResultMessage);
                    return 1;
                }
                return 0;
            }
        }

        static void doWriteLines(string[] inLines)
        {
            foreach (string xLine in inLines)
            {
                Console.WriteLine(xLine);
            }
        }
        /// <summary>
        /// Pairs inNames[i] with inLists[i], so inLists needs at least inNames.Length entries. A
        /// name "TextLog" with ["a"] prints "TextLog:" and then "  a".
        /// </summary>
        static void doWriteLists(string[] inNames, string[][] inLists)
        {
            for (int ai = 0; ai < inNames.Length; ai++)
            {
                Console.WriteLine(inNames[ai] + ":");
                doWriteLines(inLists[ai].Select(xItem => "  " + xItem).ToArray());
            }
        }
    }
}
