// Stand-in for the UnityHTTP plug-in: HTTP.Request, HTTP.Response and HTTP.RequestState over System.Net.Http.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.StandIn;

namespace HTTP
{
    public enum RequestState { Waiting, Reading, Done, Error }

    public class Response
    {
        public int status = -1;
        public byte[] bytes = new byte[0];
        readonly Dictionary<string, string> headers = new Dictionary<string, string>();

        public string Text => Encoding.UTF8.GetString(bytes);

        // Header names in lower case; repeated headers joined with ", ".
        public Dictionary<string, string> GetHeadersDictionary() => new Dictionary<string, string>(headers);

        internal Response() { }

        internal Response(HttpResponseMessage r)
        {
            status = (int)r.StatusCode;
            bytes = r.Content.ReadAsByteArrayAsync().Result;
            foreach (var h in r.Headers) headers[h.Key.ToLowerInvariant()] = string.Join(", ", h.Value);
            foreach (var h in r.Content.Headers) headers[h.Key.ToLowerInvariant()] = string.Join(", ", h.Value);
        }
    }

    public class Request
    {
        // One client for every request, keeping cookies as the plug-in does.
        static readonly HttpClient client = new HttpClient(new HttpClientHandler { UseCookies = true });

        public string method;
        public string uri;
        public bool synchronous;
        public RequestState state { get; private set; }
        public Response response { get; private set; }
        readonly WWWForm form;

        public Request(string method, string uri) { this.method = method.ToUpperInvariant(); this.uri = uri; }

        public Request(string method, string uri, WWWForm form) : this(method, uri) { this.form = form; }

        // Synchronous: blocks and calls back at once. Otherwise the request runs on a task and the
        // callback on the main loop.
        public void Send(Action<Request> completedCallback = null)
        {
            if (synchronous)
            {
                Run();
                if (completedCallback != null) completedCallback(this);
                return;
            }
            Host.Track(Task.Run(() =>
            {
                Run();
                if (completedCallback != null) Host.Post(() => completedCallback(this));
            }));
        }

        void Run()
        {
            state = RequestState.Reading;
            try
            {
                using (var msg = new HttpRequestMessage(new HttpMethod(method), uri))
                {
                    if (form != null)
                    {
                        msg.Content = new ByteArrayContent(form.data);
                        foreach (var h in form.headers) msg.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                    using (var r = client.Send(msg))
                        response = new Response(r);
                }
                state = RequestState.Done;
            }
            catch (Exception)
            {
                response = new Response();
                state = RequestState.Error;
            }
        }
    }
}
