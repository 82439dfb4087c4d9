// Stand-in for the Unity engine's web requests (a host that is not rebuilt): only the members that src/ calls.
using System.Net;

namespace UnityEngine.Networking {
    public class DownloadHandler {
    }

    public class DownloadHandlerFile : DownloadHandler {
        public string Path;

        public DownloadHandlerFile(string path) {
            Path = path;
        }
    }

    public class UnityWebRequest {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError }

        string Url;
        public DownloadHandler downloadHandler;
        public Result result = Result.InProgress;

        public UnityWebRequest(string url, string method) {
            Url = url;
        }

        /// <summary>
        /// This stub downloads synchronously and returns the request itself. Unity instead returns
        /// an asynchronous operation that finishes later.
        /// </summary>
        public UnityWebRequest SendWebRequest() {
            try {
                using (WebClient Client = new WebClient()) {
                    Client.DownloadFile(Url, ((DownloadHandlerFile)downloadHandler).Path);
                }
                result = Result.Success;
            }
            catch (WebException e) {
                result = e.Response is HttpWebResponse ? Result.ProtocolError : Result.ConnectionError;
            }
            return this;
        }

        public void Dispose() {
        }
    }
}
