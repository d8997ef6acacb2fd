// Stand-in for the outside OAuth2 identity provider that 041_OAuth2CCW / 042_FennoRenOAuth2 talk to.
// It listens on 127.0.0.1 only and serves:
//   GET  /authorize  authorisation-code grant: checks the request, issues a one-time code and
//                    redirects to redirect_uri with code and state (the user is taken as signed in)
//   POST /token      grant_type=authorization_code and grant_type=refresh_token; issues tokens it
//                    keeps and checks; a bad, used, revoked or expired code/refresh token gets a
//                    400 JSON error body (error, error_description)
//   GET  /logout     ?client_id=...: revokes every token issued to that client
// Run by hand: mono OAuth2Server.exe [port]
namespace OAuth2Server
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Net;
    using System.Net.Sockets;
    using System.Security.Cryptography;
    using System.Text;
    using System.Threading;
    using System.Web;

    public class IdentityServer : IDisposable
    {
        private class Grant
        {
            public string ClientId;
            public string RedirectUri;
            public string Scope;
            public string User;
            public DateTime Expires;
        }

        private readonly HttpListener _listener = new HttpListener();
        private readonly Dictionary<string, Grant> _codes = new Dictionary<string, Grant>();
        private readonly Dictionary<string, Grant> _accessTokens = new Dictionary<string, Grant>();
        private readonly Dictionary<string, Grant> _refreshTokens = new Dictionary<string, Grant>();
        private readonly object _lock = new object();
        private Thread _thread;

        public IdentityServer(int port = 0)
        {
            Port = port == 0 ? FreePort() : port;
            _listener.Prefixes.Add(BaseUrl + "/");
        }

        public int Port { get; }

        public string BaseUrl => "http://127.0.0.1:" + Port;

        public string AuthorizeEndpoint => BaseUrl + "/authorize";

        public string TokenEndpoint => BaseUrl + "/token";

        public string LogoutEndpoint => BaseUrl + "/logout";

        public TimeSpan AccessTokenLifetime { get; set; } = TimeSpan.FromHours(1);

        public TimeSpan RefreshTokenLifetime { get; set; } = TimeSpan.FromDays(90);

        public TimeSpan CodeLifetime { get; set; } = TimeSpan.FromMinutes(5);

        /// <summary>Query string of the last /authorize request, as received.</summary>
        public string LastAuthorizeQuery { get; private set; }

        /// <summary>True when the access token was issued by this server and is still valid.</summary>
        public bool IsAccessTokenValid(string accessToken)
        {
            lock (_lock)
            {
                return accessToken != null && _accessTokens.TryGetValue(accessToken, out var g) && g.Expires > DateTime.UtcNow;
            }
        }

        public void Start()
        {
            _listener.Start();
            _thread = new Thread(Loop) { IsBackground = true };
            _thread.Start();
        }

        public void Dispose()
        {
            try { _listener.Stop(); _listener.Close(); } catch (ObjectDisposedException) { }
        }

        private static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            var port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        private static string NewToken()
        {
            var bytes = new byte[24];
            using (var rng = RandomNumberGenerator.Create()) rng.GetBytes(bytes);
            return Convert.ToBase64String(bytes).Replace('+', '-').Replace('/', '_').TrimEnd('=');
        }

        private void Loop()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = _listener.GetContext(); }
                catch (Exception) { return; }
                try { Handle(ctx); }
                catch (Exception ex) { Reply(ctx.Response, 500, "text/plain", ex.Message); }
            }
        }

        private void Handle(HttpListenerContext ctx)
        {
            var path = ctx.Request.Url.AbsolutePath.TrimEnd('/');
            if (path == "/authorize" && ctx.Request.HttpMethod == "GET")
                Authorize(ctx);
            else if (path == "/token" && ctx.Request.HttpMethod == "POST")
                Token(ctx);
            else if (path == "/logout" && ctx.Request.HttpMethod == "GET")
                Logout(ctx);
            else
                Reply(ctx.Response, 404, "text/plain", "not found");
        }

        private void Authorize(HttpListenerContext ctx)
        {
            LastAuthorizeQuery = ctx.Request.Url.Query;
            var q = HttpUtility.ParseQueryString(ctx.Request.Url.Query);
            // redirect_uri only has to be present: neither it nor client_id is checked against any
            // registered client, and scope is stored as sent. Any client and any redirect target
            // get a code here, whereas a provider with registered clients refuses unknown ones.
            var redirectUri = q["redirect_uri"];
            if (string.IsNullOrEmpty(redirectUri) || string.IsNullOrEmpty(q["client_id"]))
            {
                Reply(ctx.Response, 400, "text/plain", "client_id and redirect_uri are required");
                return;
            }

            string query;
            if (q["response_type"] != "code")
            {
                query = "error=unsupported_response_type";
            }
            else
            {
                var code = NewToken();
                lock (_lock)
                {
                    _codes[code] = new Grant { ClientId = q["client_id"], RedirectUri = redirectUri, Scope = q["scope"], User = q["login_hint"], Expires = DateTime.UtcNow + CodeLifetime };
                }
                query = "code=" + HttpUtility.UrlEncode(code);
            }
            if (q["state"] != null)
                query += "&state=" + HttpUtility.UrlEncode(q["state"]);

            ctx.Response.StatusCode = 302;
            ctx.Response.KeepAlive = false;
            ctx.Response.RedirectLocation = redirectUri + (redirectUri.Contains("?") ? "&" : "?") + query;
            ctx.Response.Close();
        }

        private void Token(HttpListenerContext ctx)
        {
            string body;
            using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
            var form = HttpUtility.ParseQueryString(body);
            // client_secret and any Authorization header are never read, so a token request
            // succeeds with any client secret or none. A provider that holds the client as
            // confidential refuses such a request without valid client credentials.
            var clientId = form["client_id"];
            Grant grant;

            lock (_lock)
            {
                switch (form["grant_type"])
                {
                    case "authorization_code":
                        var code = form["code"] ?? string.Empty;
                        if (!_codes.TryGetValue(code, out grant))
                        {
                            Error(ctx, "invalid_grant", "The authorisation code is unknown or already used.");
                            return;
                        }
                        _codes.Remove(code);
                        if (grant.Expires <= DateTime.UtcNow)
                        {
                            Error(ctx, "invalid_grant", "The authorisation code has expired.");
                            return;
                        }
                        if (grant.ClientId != clientId || grant.RedirectUri != form["redirect_uri"])
                        {
                            Error(ctx, "invalid_grant", "client_id or redirect_uri does not match the authorisation request.");
                            return;
                        }
                        break;

                    case "refresh_token":
                        var refresh = form["refresh_token"] ?? string.Empty;
                        if (!_refreshTokens.TryGetValue(refresh, out grant) || grant.ClientId != clientId)
                        {
                            Error(ctx, "invalid_grant", "The refresh token is unknown or revoked.");
                            return;
                        }
                        _refreshTokens.Remove(refresh);
                        if (grant.Expires <= DateTime.UtcNow)
                        {
                            Error(ctx, "invalid_grant", "The refresh token has expired.");
                            return;
                        }
                        break;

                    default:
                        Error(ctx, "unsupported_grant_type", "Only authorization_code and refresh_token are supported.");
                        return;
                }

                var accessToken = NewToken();
                var refreshToken = NewToken();
                _accessTokens[accessToken] = new Grant { ClientId = grant.ClientId, RedirectUri = grant.RedirectUri, Scope = grant.Scope, User = grant.User, Expires = DateTime.UtcNow + AccessTokenLifetime };
                _refreshTokens[refreshToken] = new Grant { ClientId = grant.ClientId, RedirectUri = grant.RedirectUri, Scope = grant.Scope, User = grant.User, Expires = DateTime.UtcNow + RefreshTokenLifetime };

                var json = "{\"token_type\":\"Bearer\",\"scope\":\"" + Escape(grant.Scope) + "\",\"expires_in\":" + (int)AccessTokenLifetime.TotalSeconds +
                           ",\"access_token\":\"" + accessToken + "\",\"refresh_token\":\"" + refreshToken + "\"}";
                Reply(ctx.Response, 200, "application/json; charset=utf-8", json);
            }
        }

        private void Logout(HttpListenerContext ctx)
        {
            var clientId = HttpUtility.ParseQueryString(ctx.Request.Url.Query)["client_id"];
            if (string.IsNullOrEmpty(clientId))
            {
                Reply(ctx.Response, 400, "text/html", "<html><head><title>Error</title></head><body>client_id is required</body></html>");
                return;
            }
            lock (_lock)
            {
                foreach (var map in new[] { _accessTokens, _refreshTokens, _codes })
                {
                    var revoked = new List<string>();
                    foreach (var pair in map)
                        if (pair.Value.ClientId == clientId) revoked.Add(pair.Key);
                    foreach (var key in revoked) map.Remove(key);
                }
            }
            Reply(ctx.Response, 200, "text/html", "<html><head><title>Signed out</title></head><body>You have signed out.</body></html>");
        }

        private static void Error(HttpListenerContext ctx, string error, string description)
        {
            Reply(ctx.Response, 400, "application/json; charset=utf-8", "{\"error\":\"" + error + "\",\"error_description\":\"" + Escape(description) + "\"}");
        }

        private static string Escape(string s) => (s ?? string.Empty).Replace("\\", "\\\\").Replace("\"", "\\\"");

        private static void Reply(HttpListenerResponse response, int status, string contentType, string text)
        {
            var bytes = Encoding.UTF8.GetBytes(text);
            response.StatusCode = status;
            response.KeepAlive = false;
            response.ContentType = contentType;
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.Close();
        }
    }

    internal static class Program
    {
        private static void Main(string[] args)
        {
            using (var server = new IdentityServer(args.Length > 0 ? int.Parse(args[0]) : 0))
            {
                server.Start();
                Console.WriteLine("OAuth2 stand-in listening on " + server.BaseUrl + " (authorize, token, logout); Enter stops it.");
                Console.ReadLine();
            }
        }
    }
}
