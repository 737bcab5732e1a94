using System.Text;
using UnityEngine.Networking;

namespace WebAPI
{
    /// <summary>
    /// One HTTP request in flight, polled each frame until IsDone.
    /// </summary>
    public interface IMGIWWW
    {
        bool IsDone();
        /// <summary>
        /// True when no HTTP reply came at all; an error status is still a reply.
        /// </summary>
        bool Failed();
        bool TryAgainShortly();
        int ActualStatusCode();
        string GetData();
    }

    /// <summary>
    /// Sends through the engine's web request: a GET without a body, else a POST of the JSON body,
    /// with the session token in a header.
    /// </summary>
    public class UnityWWW : IMGIWWW
    {
        private readonly UnityWebRequest m_req;

        public UnityWWW(string uri, string post_data, string dornemex_token)
        {
            m_req = new UnityWebRequest(uri, post_data == null ? "GET" : "POST");
            m_req.downloadHandler = new DownloadHandlerBuffer();
            if (post_data != null)
            {
                m_req.uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(post_data));
                m_req.SetRequestHeader("Content-Type", "application/json");
            }
            if (dornemex_token != null)
            {
                m_req.SetRequestHeader("X-Dornemex-Token", dornemex_token);
            }
            m_req.SendWebRequest();
        }

        public bool IsDone() { return m_req.isDone; }
        public bool Failed() { return m_req.isNetworkError; }
        /// <summary>
        /// A server that could not be reached may be back shortly.
        /// </summary>
        public bool TryAgainShortly() { return m_req.isNetworkError; }
        public int ActualStatusCode() { return (int)m_req.responseCode; }
        public string GetData() { return m_req.downloadHandler.text; }
    }

    /// <summary>
    /// The request made off PC; it sends as UnityWWW does.
    /// </summary>
    public class CryptoWWW : UnityWWW
    {
        public CryptoWWW(string uri, string post_data, string dornemex_token) : base(uri, post_data, dornemex_token)
        {
        }
    }
}
