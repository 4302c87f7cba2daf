/*
 * Loads UCSAgent.ini from the application base directory into a dictionary the first time any
 * value is asked for, then serves every later lookup from it. Keys take the form "Section.Key" and
 * ignore case. String lookups return an empty string when a key is missing, and integer lookups
 * return the caller's default when the value is missing or not an integer.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace lorrevia.com.UCS.Common
{
    internal static class UCSAgentINI
    {
        /// <summary>
        /// Stays null until the first GetString call and is never reloaded, so later edits to the
        /// file are not seen.
        /// </summary>
        static Dictionary<string, string> s_Values;

        static Dictionary<string, string> doRead()
        {
            Dictionary<string, string> xValues = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            string xPath = Path.Combine(AppContext.BaseDirectory, "UCSAgent.ini");
            // With no file, the dictionary stays empty and every lookup falls back to an empty
            // string or the default.
            if (File.Exists(xPath) == false)
            {
                return xValues;
            }
            // Keys that appear before any section header are stored with a leading dot, so "a=1"
            // becomes ".a".
            string xSection = string.Empty;
            foreach (string xLine in File.ReadAllLines(xPath))
            {
                string xText = xLine.Trim();
                int xEqual = xText.IndexOf('=');
                // The section test comes before the key test, so "[x=y]" is read as a section.
                if (xText.StartsWith("[") == true && xText.EndsWith("]") == true)
                {
                    xSection = xText.Substring(1, xText.Length - 2).Trim();
                }
                else if (xEqual > 0 && xText.StartsWith(";") == false)
                {
                    // xEqual > 0 skips lines with no '=' or a leading '='. A later duplicate key
                    // overwrites an earlier one. Under [WebGate], "Port = 8080" is stored as
                    // "WebGate.Port" with the value "8080".
                    xValues[xSection + "." + xText.Substring(0, xEqual).Trim()] = xText.Substring(xEqual + 1).Trim();
                }
            }
            return xValues;
        }

        public static string GetString(string inSection, string inKey)
        {
            if (s_Values == null)
            {
                s_Values = doRead();
            }
            string xValue;
            return s_Values.TryGetValue(inSection + "." + inKey, out xValue) == true ? xValue : string.Empty;
        }

        public static int GetInt(string inSection, string inKey, int inDefault)
        {
            int xValue;
            return int.TryParse(GetString(inSection, inKey), out xValue) == true ? xValue : inDefault;
        }
    }
}
