/*
 * An exception whose message is shown as written, plus a helper that flattens any exception chain
 * into one line.
 */
using System;

namespace lorrevia.com.Bridge.Common
{
    public class UserException : Exception
    {
        public UserException(string inMessage)
            : base(inMessage)
        {
        }

        public static string GetExceptionMessage(Exception inException)
        {
            if (inException == null)
            {
                return string.Empty;
            }
            string xMessage = inException.Message;
            // Other exception types get their type name as a prefix. An InvalidOperationException
            // "a" wrapping a UserException "b" gives "InvalidOperationException: a / b".
            if ((inException is UserException) == false)
            {
                xMessage = inException.GetType().Name + ": " + xMessage;
            }
            if (inException.InnerException != null)
            {
                // The recursion follows only InnerException, separating each level with " / ".
                xMessage += " / " + UserException.GetExceptionMessage(inException.InnerException);
            }
            return xMessage;
        }
    }
}
