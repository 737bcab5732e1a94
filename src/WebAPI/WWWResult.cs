using WebAPI.InternalResponse;

namespace WebAPI
{
    /// <summary>
    /// One reply: Error() is null on success, and Data() then holds the parsed body.
    /// </summary>
    public interface IWWWResult
    {
        IWWWError Error();
        object Data();
        /// <summary>
        /// The HTTP status, or 0 when no reply came.
        /// </summary>
        int StatusCode();
    }

    public interface IWWWError
    {
        string ErrorMessage();
        int StatusCode();
        EIsMultiplayerAllowed IsMultiplayerAllowed();
    }

    public enum EIsMultiplayerAllowed
    {
        Yes,
        No
    }

    /// <summary>
    /// No usable reply came back; multiplayer stays allowed unless the caller says otherwise.
    /// </summary>
    public class TransportError : IWWWResult, IWWWError
    {
        private readonly string m_msg;
        private readonly EIsMultiplayerAllowed m_allowed;

        public TransportError(string msg, EIsMultiplayerAllowed allowed = EIsMultiplayerAllowed.Yes)
        {
            m_msg = msg;
            m_allowed = allowed;
        }

        public IWWWError Error() { return this; }
        public object Data() { return null; }
        public int StatusCode() { return 0; }
        public string ErrorMessage() { return m_msg; }
        public EIsMultiplayerAllowed IsMultiplayerAllowed() { return m_allowed; }
    }

    public class SuccessWWWResult : IWWWResult
    {
        private readonly int m_code;
        private readonly object m_data;

        public SuccessWWWResult(int code, object data)
        {
            m_code = code;
            m_data = data;
        }

        public IWWWError Error() { return null; }
        public object Data() { return m_data; }
        public int StatusCode() { return m_code; }
    }

    /// <summary>
    /// The server answered with an error status; its message comes from the error body.
    /// </summary>
    public class FailureWWWResult : IWWWResult, IWWWError
    {
        private readonly int m_code;
        private readonly ErrorResponse m_err;

        public FailureWWWResult(int code, ErrorResponse err)
        {
            m_code = code;
            m_err = err;
        }

        public IWWWError Error() { return this; }
        public object Data() { return null; }
        public int StatusCode() { return m_code; }
        public string ErrorMessage() { return (m_err != null && m_err.error != null) ? m_err.error : "Server error " + m_code + "."; }
        public EIsMultiplayerAllowed IsMultiplayerAllowed() { return EIsMultiplayerAllowed.Yes; }
    }
}
