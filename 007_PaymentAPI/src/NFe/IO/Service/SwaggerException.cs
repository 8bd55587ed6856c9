namespace Payment.API.NFe.IO.Service
{
    /// <summary>
    /// Error answer of the NFe.io API, or a body that could not be read: keeps the HTTP status
    /// and the raw response bytes.
    /// </summary>
    public class SwaggerException : System.Exception
    {
        public SwaggerException(string message, string statusCode, byte[] response, System.Exception innerException)
            : base(message, innerException)
        {
            StatusCode = statusCode;
            Response = response;
        }

        /// <summary>HTTP status of the response, as text ("404").</summary>
        public string StatusCode { get; private set; }

        /// <summary>Raw body of the response.</summary>
        public byte[] Response { get; private set; }
    }
}
