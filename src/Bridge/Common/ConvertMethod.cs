/*
 * Converts a string to its UTF-8 bytes and Base64-encodes them; "A" becomes "QQ==".
 */
using System;
using System.Text;

namespace lorrevia.com.Bridge.Common
{
    public static class ConvertMethod
    {
        public static string String2Base64_UTF8(string inString)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(inString));
        }
    }
}
