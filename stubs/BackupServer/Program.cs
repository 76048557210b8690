// Stand-in for the outside backup service the blog backs up to: OAuth2-code style, for real.
// GET /authorize registers the client_id the first time it is seen and sends the browser back to
// redirect_uri with a code; POST /token exchanges that code once, for that client_id and redirect_uri,
// for a token (the client's secret is the one it presented at its first exchange); POST /upload
// (Authorization: Bearer <token>) stores the body as a file; GET /files lists the token's files.
// Usage: mono BackupServer.exe [port, 8090] [folder, backups]. A token is known while its folder is.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Web;

namespace BackupServer
{
    public static class Program
    {
        private static readonly Dictionary<string, string> Secrets = new Dictionary<string, string>();
        private static readonly Dictionary<string, string> Codes = new Dictionary<string, string>();
        private static string _folder;

        public static void Main(string[] args)
        {
            var port = args.Length > 0 ? args[0] : "8090";
            _folder = Path.GetFullPath(args.Length > 1 ? args[1] : "backups");
            Directory.CreateDirectory(_folder);
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Console.WriteLine("Backup service stand-in on http://127.0.0.1:{0}/, files in {1}", port, _folder);
            while (true)
            {
                var context = listener.GetContext();
                try
                {
                    Handle(context.Request, context.Response);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                    context.Response.StatusCode = 500;
                }
                context.Response.Close();
            }
        }

        private static void Handle(HttpListenerRequest request, HttpListenerResponse response)
        {
            var query = request.QueryString;
            var path = request.HttpMethod + " " + request.Url.AbsolutePath;
            // A real OAuth2 authorization endpoint authenticates the resource owner and obtains
            // consent before issuing a code. This stub skips both and redirects with a code at
            // once for any client_id.
            if (path == "GET /authorize" && !string.IsNullOrEmpty(query["client_id"]) && !string.IsNullOrEmpty(query["redirect_uri"]))
            {
                if (!Secrets.ContainsKey(query["client_id"]))
                {
                    Secrets[query["client_id"]] = null;
                }
                var code = Guid.NewGuid().ToString("N");
                Codes[code] = query["client_id"] + " " + query["redirect_uri"];
                var uri = query["redirect_uri"];
                response.Redirect(uri + (uri.Contains("?") ? "&" : "?") + "code=" + code + "&state=" + Uri.EscapeDataString(query["state"] ?? ""));
            }
            else if (path == "POST /token")
            {
                string body;
                using (var reader = new StreamReader(request.InputStream))
                {
                    body = reader.ReadToEnd();
                }
                var form = HttpUtility.ParseQueryString(body);
                var clientId = form["client_id"] ?? "";
                var secret = form["client_secret"];
                string binding;
                var known = Codes.TryGetValue(form["code"] ?? "", out binding) && Codes.Remove(form["code"])
                    && binding == clientId + " " + form["redirect_uri"] && !string.IsNullOrEmpty(secret);
                if (known && Secrets[clientId] == null)
                {
                    Secrets[clientId] = secret;
                }
                if (known && Secrets[clientId] == secret)
                {
                    // These tokens never expire, and the response carries no expires_in or
                    // refresh_token, which a real OAuth2 server may include.
                    var token = Guid.NewGuid().ToString("N");
                    Directory.CreateDirectory(Path.Combine(_folder, token));
                    Write(response, 200, "{\"access_token\":\"" + token + "\",\"token_type\":\"bearer\"}");
                }
                else
                {
                    Write(response, 400, "{\"error\":\"invalid_grant\"}");
                }
            }
            else if (path == "POST /upload" || path == "GET /files")
            {
                var header = request.Headers["Authorization"] ?? "";
                var token = header.StartsWith("Bearer ") ? header.Substring(7) : "";
                Guid guid;
                var folder = Path.Combine(_folder, token);
                if (!Guid.TryParseExact(token, "N", out guid) || !Directory.Exists(folder))
                {
                    Write(response, 401, "{\"error\":\"invalid_token\"}");
                }
                else if (path == "GET /files")
                {
                    var names = Directory.GetFiles(folder).Select(f => "\"" + Path.GetFileName(f) + "\"").OrderBy(n => n);
                    Write(response, 200, "[" + string.Join(",", names) + "]");
                }
                else
                {
                    var name = DateTime.UtcNow.ToString("yyyyMMddHHmmssfffffff") + ".zip";
                    using (var file = File.Create(Path.Combine(folder, name)))
                    {
                        request.InputStream.CopyTo(file);
                    }
                    Write(response, 200, "{\"name\":\"" + name + "\"}");
                }
            }
            else
            {
                Write(response, 404, "{\"error\":\"not_found\"}");
            }
        }

        private static void Write(HttpListenerResponse response, int status, string json)
        {
            var bytes = Encoding.UTF8.GetBytes(json);
            response.StatusCode = status;
            response.ContentType = "application/json";
            response.OutputStream.Write(bytes, 0, bytes.Length);
        }
    }
}
