/*
 * Returns the local machine name from Environment.MachineName.
 */
using System;

namespace lorrevia.com.Bridge.Common
{
    public static class BRGEnvironments
    {
        public static string ComputerName
        {
            get
            {
                return Environment.MachineName;
            }
        }
    }
}
