namespace Payment.API.Vindi.Exception
{
    /// <summary>
    /// Error answer of the Vindi API, or a body that could not be read: keeps the HTTP status
    /// and the raw response bytes.
    /// </summary>
    public class VindException : global::System.Exception
    {
        public VindException(string message, string statusCode, byte[] response, global::System.Exception innerException)
            : base(message, innerException)
        {
            StatusCode = statusCode;
            Response = response;
        }

        /// <summary>HTTP status of the response, as text ("422").</summary>
        public string StatusCode { get; private set; }

        /// <summary>Raw body of the response.</summary>
        public byte[] Response { get; private set; }
    }
}
