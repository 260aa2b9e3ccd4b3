using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace LANVATIA.Cloud
{
    /// <summary>
    /// An error answer of the design cloud: the HTTP status and the body as sent. Every API
    /// exception of the cloud clients derives from it, so one status check serves them all.
    /// </summary>
    public class ApiException : Exception
    {
        public int StatusCode { get; private set; }
        public string Response { get; private set; }

        public ApiException(string message, int statusCode, string response, Exception innerException = null)
            : base(message + "\n\nStatus: " + statusCode + "\nResponse: \n" + (response ?? "(null)"), innerException)
        {
            StatusCode = statusCode;
            Response = response;
        }
    }

    /// <summary>An error answer of the cloud's own endpoints (health, users, comments); Result is its parsed body.</summary>
    public class ApiException<TResult> : ApiException
    {
        public TResult Result { get; private set; }

        public ApiException(string message, int statusCode, string response, TResult result, Exception innerException = null)
            : base(message, statusCode, response, innerException)
        {
            Result = result;
        }
    }

}

namespace LANVATIA
{
    /// <summary>The error body of the cloud's own endpoints.</summary>
    public class ProblemDetails
    {
        public string Type { get; set; }
        public string Title { get; set; }
        public int? Status { get; set; }
        public string Detail { get; set; }
        [JsonExtensionData] public IDictionary<string, object> AdditionalProperties { get; set; } = new Dictionary<string, object>();
    }
}
