using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using lorrevia.com.Bridge.Common;

namespace lorrevia.com.UCS.Rest
{
    public class UCSRestClient : DisposeBase
    {
        HttpClient m_HttpClient;
        string m_PrimaryOwner;
        string m_AccessID;
        string m_SecretAccessKey;

        /// <summary>
        /// When false, which is the default, a 400 response is returned for the caller to inspect;
        /// when true, it throws like any other failure.
        /// </summary>
        public bool BadRequest2Throw
        {
            get;
            set;
        }
        protected HttpRequestMessage HttpRequestMessage
        {
            get;
            private set;
        }

        public UCSRestClient(string inFQDN, int inPort, int inTimeoutMilliseconds, string inPrimaryOwner, string inAccessID,
            string inSecretAccessKey)
        {
            m_HttpClient = new HttpClient();
            m_HttpClient.BaseAddress = new Uri("http://" + inFQDN + ":" + inPort);
            m_HttpClient.Timeout = TimeSpan.FromMilliseconds(inTimeoutMilliseconds);
            m_PrimaryOwner = inPrimaryOwner;
            m_AccessID = inAccessID;
            m_SecretAccessKey = inSecretAccessKey;
            // Registering this release makes Dispose on the client dispose its HttpClient.
            base.AddRelease(m_HttpClient.Dispose);
        }
        /// <summary>
        /// Passes a null owner, so no owner header is sent.
        /// </summary>
        public UCSRestClient(string inFQDN, int inPort, int inTimeoutMilliseconds, string inAccessID, string inSecretAccessKey)
            : this(inFQDN, inPort, inTimeoutMilliseconds, null, inAccessID, inSecretAccessKey)
        {
        }

        protected virtual void AddHttpHeader()
        {
            // The same UTC round-trip string is both signed and sent, so the receiver can rebuild
            // the signed text.
            string xDate = DateTime.UtcNow.ToString("o");
            // The signed text is the method, the path with query, and the date, separated by
            // newlines, for example "GET\n/x?a=1\n<date>". The body and host are not covered.
            string xStringToSign = HttpRequestMessage.Method.Method + "\n" + HttpRequestMessage.RequestUri.PathAndQuery + "\n" + xDate;
            byte[] xSignature = HMACSHA256.HashData(Encoding.UTF8.GetBytes(m_SecretAccessKey), Encoding.UTF8.GetBytes(xStringToSign));
            if (string.IsNullOrEmpty(m_PrimaryOwner) == false)
            {
                // The owner header is added only when an owner was given.
                HttpRequestMessage.Headers.Add("x-abm-owner", m_PrimaryOwner);
            }
            HttpRequestMessage.Headers.Add("x-abm-accessid", m_AccessID);
            HttpRequestMessage.Headers.Add("x-abm-date", xDate);
            HttpRequestMessage.Headers.Add("x-abm-signature", Convert.ToBase64String(xSignature));
        }

        public UCSRestResponse Get(string inURI)
        {
            return doSend(HttpMethod.Get, inURI, null);
        }
        public UCSRestResponse Get(string inURI, Dictionary<string, string> inParameters)
        {
            // Keys and values are percent-escaped and joined with "&", so {a: "x y"} gives
            // "?a=x%20y". An empty dictionary leaves a bare "?".
            return doSend(HttpMethod.Get, inURI + "?" + string.Join("&",
                inParameters.Select(xPair => Uri.EscapeDataString(xPair.Key) + "=" + Uri.EscapeDataString(xPair.Value))), null);
        }
        public UCSRestResponse Post(string inURI, object inObject)
        {
            // The object is serialised by its runtime type and sent as a UTF-8 JSON body.
            return doSend(HttpMethod.Post, inURI, new StringContent(JsonSerializer.Serialize(inObject), Encoding.UTF8, "application/json"));
        }

        UCSRestResponse doSend(HttpMethod inMethod, string inURI, HttpContent inContent)
        {
            // inURI is resolved against the base address, and an absolute inURI replaces it.
            HttpRequestMessage = new HttpRequestMessage(inMethod, new Uri(m_HttpClient.BaseAddress, inURI));
            HttpRequestMessage.Content = inContent;
            // Headers are added only after the URI is set, because the signature covers its path
            // and query.
            AddHttpHeader();
            // Timeouts and connection failures come out of Send as exceptions, not as a response.
            using (HttpResponseMessage xResponse = m_HttpClient.Send(HttpRequestMessage))
            {
                UCSRestResponse xRestResponse = new UCSRestResponse();
                xRestResponse.StatusCode = xResponse.StatusCode;
                // The body is read before the status is checked, so the error message below can
                // include it.
                xRestResponse.Content = new StreamReader(xResponse.Content.ReadAsStream()).ReadToEnd();
                if (xResponse.IsSuccessStatusCode == true
                    || (xResponse.StatusCode == HttpStatusCode.BadRequest && BadRequest2Throw == false))
                {
                    return xRestResponse;
                }
                // The message looks like "404 NotFound: <body>".
                throw new UserException((int)xResponse.StatusCode + " " + xResponse.StatusCode + ": " + xRestResponse.Content);
            }
        }
    }
}
