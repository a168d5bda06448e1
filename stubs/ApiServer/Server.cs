// Stand-in for the game's API server: the endpoints the client code calls, bound to 127.0.0.1 (also named localhost).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace ApiServer
{
    public class Server
    {
        // The game's own GameBinaryVersion (SettingsModelLoader).
        public const string GameBinaryVersion = "e8634d94564bf0013ca0f484ffe1815c";

        public string LatestBinaryVersion = GameBinaryVersion;
        // Holds redeem_codes.json and campaigns.json.
        static readonly string DataFolder = AppContext.BaseDirectory;
        public int Port { get; private set; }

        HttpListener listener;
        RSA rsa;
        string certificate;
        // AES key of each session (cookie "session"), set by set_aeskey.
        readonly ConcurrentDictionary<string, byte[]> sessions = new ConcurrentDictionary<string, byte[]>();

        public void Start(int port)
        {
            rsa = RSA.Create(2048);
            var request = new CertificateRequest("CN=127.0.0.1", rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            using (var cert = request.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddYears(1)))
                certificate = cert.ExportCertificatePem();
            Port = port;
            listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Prefixes.Add("http://localhost:" + port + "/");
            listener.Start();
            Task.Run(Loop);
        }

        public void Stop()
        {
            listener?.Close();
            listener = null;
        }

        async Task Loop()
        {
            var l = listener;
            while (l.IsListening)
            {
                HttpListenerContext c;
                try { c = await l.GetContextAsync(); }
                catch (Exception) { return; }
                _ = Task.Run(() => Handle(c));
            }
        }

        void Handle(HttpListenerContext c)
        {
            string path = c.Request.Url.AbsolutePath.Trim('/');
            if (path.StartsWith("api/")) path = path.Substring(4);
            try
            {
                var fields = ReadFields(c.Request);
                switch (path)
                {
                    case "ping": Reply(c, 200, "text/plain", "pong"); break;
                    case "get_certificate": Reply(c, 200, "text/plain", certificate); break;
                    case "set_aeskey": SetAesKey(c, fields); break;
                    case "check_updates":
                        Secure(c, fields, d => d.TryGetValue("current", out var v) && v == LatestBinaryVersion ? 200 : 426,
                            d => new Dictionary<string, object> { { "latest", LatestBinaryVersion } });
                        break;
                    case "redeem_code": Secure(c, fields, d => 200, Redeem); break;
                    case "analytics":
                        Secure(c, fields, d => 200, d => { Console.WriteLine("api: analytics " + JsonSerializer.Serialize(d)); return new Dictionary<string, object>(); });
                        break;
                    case "validateIAP": Secure(c, fields, d => 403, d => new Dictionary<string, object> { { "valid", false } }); break;
                    case "en/campaigns": Reply(c, 200, "application/json", File.ReadAllText(Path.Combine(DataFolder, "campaigns.json"))); break;
                    case "mirror":
                        if (fields.Count == 1 && fields.ContainsKey("message")) Secure(c, fields, d => 200, d => d);
                        else Reply(c, 200, "application/json", JsonSerializer.Serialize(fields));
                        break;
                    default: Reply(c, 404, "text/plain", "not found"); break;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("api: " + path + " failed: " + e.Message);
                try { Reply(c, 500, "text/plain", e.Message); } catch (Exception) { }
            }
        }

        void SetAesKey(HttpListenerContext c, Dictionary<string, string> fields)
        {
            byte[] key;
            try { key = rsa.Decrypt(FromBase64(fields["message"]), RSAEncryptionPadding.OaepSHA256); }
            catch (Exception) { Reply(c, 400, "text/plain", "bad key"); return; }
            if (key.Length != 16 && key.Length != 24 && key.Length != 32) { Reply(c, 400, "text/plain", "bad key"); return; }
            string session = Guid.NewGuid().ToString("N");
            sessions[session] = key;
            c.Response.Headers.Add("Set-Cookie", "session=" + session + "; Path=/");
            // The client un-rotates the answer itself, so the rotated text goes back as it came.
            string text;
            fields.TryGetValue("response_text", out text);
            Reply(c, 200, "text/plain", Encrypt(key, text ?? ""));
        }

        // A secure request: the form field (or query) "message" is the AES-encrypted, URL-encoded data;
        // the answer is AES-encrypted JSON.
        void Secure(HttpListenerContext c, Dictionary<string, string> fields, Func<Dictionary<string, string>, int> status,
            Func<Dictionary<string, string>, object> answer)
        {
            var cookie = c.Request.Cookies["session"];
            byte[] key;
            if (cookie == null || !sessions.TryGetValue(cookie.Value, out key)) { Reply(c, 401, "text/plain", "no session"); return; }
            Dictionary<string, string> data;
            try { data = fields.TryGetValue("message", out var m) ? ParseQuery(Decrypt(key, m)) : new Dictionary<string, string>(); }
            catch (Exception) { Reply(c, 400, "text/plain", "bad message"); return; }
            Reply(c, status(data), "text/plain", Encrypt(key, JsonSerializer.Serialize(answer(data))));
        }

        object Redeem(Dictionary<string, string> data)
        {
            var codes = JsonSerializer.Deserialize<Dictionary<string, List<string>>>(File.ReadAllText(Path.Combine(DataFolder, "redeem_codes.json")));
            var gifts = new List<Dictionary<string, object>>();
            string code;
            List<string> ids;
            if (data.TryGetValue("code", out code) && codes.TryGetValue(code.Trim(), out ids))
                foreach (var id in ids)
                    gifts.Add(new Dictionary<string, object> { { "id", gifts.Count + 1 }, { "name", code }, { "keycode", id } });
            return gifts;
        }

        static void Reply(HttpListenerContext c, int status, string contentType, string body)
        {
            Console.WriteLine("api: " + c.Request.HttpMethod + " " + c.Request.Url.AbsolutePath + " " + status);
            byte[] bytes = Encoding.UTF8.GetBytes(body);
            c.Response.StatusCode = status;
            c.Response.ContentType = contentType + "; charset=utf-8";
            c.Response.ContentLength64 = bytes.Length;
            if (c.Request.HttpMethod != "HEAD") c.Response.OutputStream.Write(bytes, 0, bytes.Length);
            c.Response.Close();
        }

        static Dictionary<string, string> ReadFields(HttpListenerRequest r)
        {
            int q = r.RawUrl.IndexOf('?');
            var fields = ParseQuery(q < 0 ? "" : r.RawUrl.Substring(q + 1));
            if (r.HasEntityBody && (r.ContentType ?? "").StartsWith("application/x-www-form-urlencoded"))
                using (var reader = new StreamReader(r.InputStream, Encoding.UTF8))
                    foreach (var kv in ParseQuery(reader.ReadToEnd())) fields[kv.Key] = kv.Value;
            return fields;
        }

        static Dictionary<string, string> ParseQuery(string s)
        {
            var d = new Dictionary<string, string>();
            foreach (var part in s.Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                int i = part.IndexOf('=');
                d[Unescape(i < 0 ? part : part.Substring(0, i))] = i < 0 ? "" : Unescape(part.Substring(i + 1));
            }
            return d;
        }

        static string Unescape(string s) => Uri.UnescapeDataString(s.Replace('+', ' '));

        // The client's formats (CryptoHelperAES): URL-safe Base64 of IV + AES-CBC (PKCS7) of the UTF-8 text.
        static string Encrypt(byte[] key, string text)
        {
            using (var aes = Aes.Create())
            {
                aes.Key = key;
                byte[] iv = RandomNumberGenerator.GetBytes(16);
                byte[] cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(text), iv);
                byte[] all = new byte[16 + cipher.Length];
                iv.CopyTo(all, 0);
                cipher.CopyTo(all, 16);
                return Convert.ToBase64String(all).Replace("+", "-").Replace("/", "_");
            }
        }

        static string Decrypt(byte[] key, string base64)
        {
            byte[] all = FromBase64(base64);
            using (var aes = Aes.Create())
            {
                aes.Key = key;
                return Encoding.UTF8.GetString(aes.DecryptCbc(all.AsSpan(16), all.AsSpan(0, 16)));
            }
        }

        static byte[] FromBase64(string s) => Convert.FromBase64String(s.Replace("-", "+").Replace("_", "/"));
    }
}
