namespace WebAPI.InternalResponse
{
    public class UserSessionCreateResponse
    {
        public string dornemex_token;
        public string session_id;
    }

    /// <summary>
    /// The body of every error status.
    /// </summary>
    public class ErrorResponse
    {
        public string error;
    }
}
