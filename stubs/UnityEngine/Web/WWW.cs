// Stand-in for the Unity engine: WWW, a real HTTP request that a coroutine can wait for.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public partial class WWW : CustomYieldInstruction
    {
        static readonly HttpClient client = new HttpClient();

        public string url { get; }
        public bool isDone { get; private set; }
        public string error { get; private set; }
        public byte[] bytes { get; private set; } = new byte[0];
        public Dictionary<string, string> responseHeaders { get; private set; } = new Dictionary<string, string>();
        public override bool keepWaiting => !isDone;

        public WWW(string url) : this(url, null) { }

        // With a form the request is a POST, else a GET; the result is applied on the main loop.
        public WWW(string url, WWWForm form)
        {
            this.url = url;
            byte[] body = form?.data;
            Host.Track(Task.Run(() =>
            {
                string err = null;
                byte[] got = new byte[0];
                var headers = new Dictionary<string, string>();
                try
                {
                    using (var msg = new HttpRequestMessage(body == null ? HttpMethod.Get : HttpMethod.Post, url))
                    {
                        if (body != null)
                        {
                            msg.Content = new ByteArrayContent(body);
                            // The content type here is always form-urlencoded, while Unity takes
                            // it from the form's headers, which give multipart/form-data when the
                            // form holds binary fields.
                            msg.Content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/x-www-form-urlencoded");
                        }
                        using (var resp = client.Send(msg))
                        {
                            got = resp.Content.ReadAsByteArrayAsync().Result;
                            // Unity's WWW also adds a STATUS entry holding the response status
                            // line, which this stub never sets.
                            foreach (var h in resp.Headers) headers[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                            foreach (var h in resp.Content.Headers) headers[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                            if ((int)resp.StatusCode >= 400) err = (int)resp.StatusCode + " " + resp.ReasonPhrase;
                        }
                    }
                }
                catch (Exception e)
                {
                    err = e.GetBaseException().Message;
                }
                Host.Post(() => { bytes = got; responseHeaders = headers; error = err; isDone = true; });
            }));
        }
    }
}
