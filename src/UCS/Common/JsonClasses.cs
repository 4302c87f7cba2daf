/*
 * Shapes for JSON bodies. Each class derives from JsonBase of itself, so X.GetObject(json) returns
 * an X. Property names are the JSON member names under default System.Text.Json options, so
 * matching is case-sensitive, and members missing from the JSON keep null, 0 or false.
 */
using lorrevia.com.Bridge.Json;

namespace lorrevia.com.UCS.Common
{
    /// <summary>
    /// A body carrying monitor records as an array of strings.
    /// </summary>
    public class JsonMonitorRecords : JsonBase<JsonMonitorRecords>
    {
        public string[] MonitorRecords
        {
            get;
            set;
        }
    }

    /// <summary>
    /// With default options, ReturnCD is read as a number: Complete 0, FailRetry 1,
    /// FailSaveWebServer 2.
    /// </summary>
    public class JsonMonitorRecords_Result : JsonBase<JsonMonitorRecords_Result>
    {
        public ProcessReturnCDCode ReturnCD
        {
            get;
            set;
        }
    }

    /// <summary>
    /// A definition number together with endpoint information as raw strings; their inner format is
    /// not defined here.
    /// </summary>
    public class JsonOwnerEndpoints : JsonBase<JsonOwnerEndpoints>
    {
        public int EndpointDefineNumber
        {
            get;
            set;
        }
        public string[] EndpointInfos
        {
            get;
            set;
        }
    }

    public class JsonINIFileStrings_Upload : JsonBase<JsonINIFileStrings_Upload>
    {
        public string[] INIFileStrings
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Carries the upload number returned for an INI upload.
    /// </summary>
    public class JsonINIFileStrings_Upload_Result : JsonBase<JsonINIFileStrings_Upload_Result>
    {
        public int INIFileUploadNumber
        {
            get;
            set;
        }
    }

    public class JsonINIFileStrings : JsonBase<JsonINIFileStrings>
    {
        public int INIFileUploadNumber
        {
            get;
            set;
        }
        public string[] INIFileStrings
        {
            get;
            set;
        }
    }

    public class JsonDownloadStrings : JsonBase<JsonDownloadStrings>
    {
        public string[] DownloadStrings
        {
            get;
            set;
        }
    }

    public class JsonIsPrimary : JsonBase<JsonIsPrimary>
    {
        public bool IsPrimary
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Holds an INI upload number plus node and owner arrays; nothing here fixes the length of
    /// either array.
    /// </summary>
    public class JsonDefineNumbers : JsonBase<JsonDefineNumbers>
    {
        public int INIFileUploadNumber
        {
            get;
            set;
        }
        public int[] NodeDefineNumbers
        {
            get;
            set;
        }
        public int[] OwnerDefineNumbers
        {
            get;
            set;
        }
    }

    /// <summary>
    /// A definition number with all error conditions carried as a single string.
    /// </summary>
    public class JsonErrorConditionInfos : JsonBase<JsonErrorConditionInfos>
    {
        public int DefineNumber
        {
            get;
            set;
        }
        public string ErrorConditionString
        {
            get;
            set;
        }
    }

    public class JsonErrorExceptInfos : JsonBase<JsonErrorExceptInfos>
    {
        public int DefineNumber
        {
            get;
            set;
        }
        public string ErrorExceptString
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Three identifiers, each left null when absent from the JSON.
    /// </summary>
    public class JsonMORelay : JsonBase<JsonMORelay>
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
    }
}
