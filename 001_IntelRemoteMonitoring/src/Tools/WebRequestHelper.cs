/*
 * Builds an HTTP POST request for a UTF-8 JSON body whose length is fixed before writing.
 */
using System;
using System.Net;

namespace Intel.RemoteMonitoring.Tools
{
    public static class WebRequestHelper
    {
        //POST request for a JSON body of the given length
        public static HttpWebRequest CreateJsonRequest(string url, long contentLength)
        {
            HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(url);
            webRequest.Method = "POST";
            webRequest.ContentType = "application/json; charset=utf-8";
            // HttpWebRequest throws if the bytes written differ from this count, so pass the
            // encoded byte length, not the string length.
            webRequest.ContentLength = contentLength;
            return webRequest;
        }
    }
}
