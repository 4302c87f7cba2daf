/*
 * Holds the status code and full body text that UCSRestClient returns to callers.
 */
using System.Net;

namespace lorrevia.com.UCS.Rest
{
    public class UCSRestResponse
    {
        public HttpStatusCode StatusCode
        {
            get;
            set;
        }
        public string Content
        {
            get;
            set;
        }
    }
}
