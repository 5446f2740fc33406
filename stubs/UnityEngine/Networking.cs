// Plain stand-in for the Unity engine's UnityEngine API (Unity is the host and is not rebuilt),
// used to build and run the SDK outside Unity. Requests are real HTTP requests.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        private readonly string boundary = "----StandInFormBoundary" + Guid.NewGuid().ToString("N");
        private readonly List<Part> parts = new List<Part>();

        private class Part { public string name, fileName, mimeType; public byte[] contents; }

        public void AddField(string fieldName, string value)
        {
            parts.Add(new Part { name = fieldName, contents = Encoding.UTF8.GetBytes(value ?? "") });
        }

        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
        {
            parts.Add(new Part { name = fieldName, contents = contents ?? new byte[0], fileName = fileName ?? "file.dat",
                mimeType = mimeType ?? "application/octet-stream" });
        }

        public Dictionary<string, string> headers
        {
            // Always multipart here, even when only text fields were added, unlike Unity's
            // WWWForm, which sends such forms as application/x-www-form-urlencoded.
            get { Dictionary<string, string> h = new Dictionary<string, string>(); h["Content-Type"] = "multipart/form-data; boundary=" + boundary; return h; }
        }

        public byte[] data
        {
            get
            {
                MemoryStream body = new MemoryStream();
                foreach (Part p in parts)
                {
                    StringBuilder head = new StringBuilder();
                    head.Append("--").Append(boundary).Append("\r\n");
                    head.Append("Content-Disposition: form-data; name=\"").Append(p.name).Append('"');
                    if (p.fileName != null) head.Append("; filename=\"").Append(p.fileName).Append('"');
                    head.Append("\r\n");
                    if (p.mimeType != null) head.Append("Content-Type: ").Append(p.mimeType).Append("\r\n");
                    head.Append("\r\n");
                    Write(body, head.ToString());
                    body.Write(p.contents, 0, p.contents.Length);
                    Write(body, "\r\n");
                }
                Write(body, "--" + boundary + "--\r\n");
                return body.ToArray();
            }
        }

        private static void Write(MemoryStream s, string text)
        {
            byte[] b = Encoding.UTF8.GetBytes(text);
            s.Write(b, 0, b.Length);
        }
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        private volatile string body;
        public string text { get { return body; } }
        internal void SetText(string value) { body = value; }
    }

    public class DownloadHandlerBuffer : DownloadHandler { }

    public class UnityWebRequest
    {
        private static readonly HttpClient client = new HttpClient();
        private WWWForm form;
        private volatile bool failed;
        private volatile string errorText;
        public string url;
        public DownloadHandler downloadHandler { get; set; }
        public bool isError { get { return failed; } }
        public string error { get { return errorText; } }

        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            UnityWebRequest r = new UnityWebRequest();
            r.url = uri;
            r.form = formData;
            r.downloadHandler = new DownloadHandlerBuffer();
            return r;
        }

        public AsyncOperation Send()
        {
            AsyncOperation op = new AsyncOperation();
            string target = url;
            byte[] body = form != null ? form.data : new byte[0];
            string contentType = form != null ? form.headers["Content-Type"] : null;
            DownloadHandler handler = downloadHandler;
            Task.Run(async () =>
            {
                try
                {
                    ByteArrayContent content = new ByteArrayContent(body);
                    if (contentType != null) content.Headers.TryAddWithoutValidation("Content-Type", contentType);
                    using (HttpResponseMessage response = await client.PostAsync(target, content).ConfigureAwait(false))
                    {
                        string text = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                        if (handler != null) handler.SetText(text);
                    }
                }
                catch (Exception e)
                {
                    errorText = e.Message;
                    failed = true;
                }
                finally { op.SetDone(); }
            });
            return op;
        }
    }
}
