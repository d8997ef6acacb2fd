/*
 * Runs the OAuth2 client code against an in-process IdentityServer, which xUnit starts in the
 * constructor and disposes after each test. Interactive authorisation goes through RunWithBrowser:
 * the client call blocks in its BrowserForm on an STA thread, and an Application.Idle hook does
 * the browser's part. The hook fetches the authorise URL with Get and Redirected and hands the
 * redirect target to the form through LoadPage. IssueRefreshToken runs the code grant without a
 * form. Rename re-keys an issued code or token in the server's private maps, so the tests can
 * cover refresh, rotation, expiry and logout.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Web;
using System.Windows.Forms;
using FennoRen.OAuth2.Authentication;
using OAuth2CCW;
using OAuth2Server;
using Xunit;

namespace OAuth2.Tests
{
    public class OAuth2Tests : IDisposable
    {
        private const string ClientId = "tc-smtp-client";
        private const string RedirectUrl = "http://localhost/oauth2/nativeclient";
        /// <summary>
        /// A field initializer, so each test gets a fresh server with its own codes, tokens and
        /// settings such as RefreshTokenLifetime.
        /// </summary>
        private readonly IdentityServer _server = new IdentityServer();

        public OAuth2Tests() => _server.Start();

        public void Dispose() => _server.Dispose();

        [Fact]
        public void AuthoriseThroughCodeGrantStoresTheIssuedTokens()
        {
            var connection = new OAuth2Connection();

            // The browse step asks the server for the URL the form opened on, reads its redirect
            // target and loads that page into the form, which completes the grant.
            var status = RunWithBrowser(
                () => connection.Authorise(ClientId, _server.AuthorizeEndpoint, _server.TokenEndpoint, _server.LogoutEndpoint, "offline_access SMTP.Send", RedirectUrl, "user@example.test"),
                form => LoadPage(form, Redirected(form.Url)));

            Assert.Equal(Statuses.AuthenticationStatus.Authenticated, status);
            // The last authorise request must have carried prompt=login and the address passed to
            // Authorise as the login hint.
            var query = HttpUtility.ParseQueryString(_server.LastAuthorizeQuery);
            Assert.Equal("login", query["prompt"]);
            Assert.Equal("user@example.test", query["login_hint"]);
            Assert.True(_server.IsAccessTokenValid(connection.Tokens().AccessToken));
            // Expects an expiry about an hour from now, with a minute of slack either way for the
            // time the grant took.
            Assert.InRange(connection.Tokens().AccessTokenExpiry, DateTime.Now.AddMinutes(59), DateTime.Now.AddMinutes(61));
        }

        // Code redemption, then two refreshes: the third token call to one provider answers too
        // (each call gives its connection back).
        [Fact]
        public void RefreshTokenReturnsNewTokens()
        {
            var old = new TokenRefresher().RefreshToken(ClientId, _server.TokenEndpoint, IssueRefreshToken()).RefreshToken;

            var tokens = new TokenRefresher().RefreshToken(ClientId, _server.TokenEndpoint, old);

            Assert.True(_server.IsAccessTokenValid(tokens.AccessToken));
            // Each refresh must return a new refresh token, not the one it was given.
            Assert.NotEqual(old, tokens.RefreshToken);
            Assert.InRange(tokens.AccessTokenExpiry, DateTime.Now.AddMinutes(59), DateTime.Now.AddMinutes(61));
        }

        // Many providers issue codes and tokens in plain base64 (+, / and =); the stand-in's are
        // base64url, so one it issued is filed again under such a name.
        [Fact]
        public void CodeAndRefreshTokenWithBase64CharactersAreRedeemed()
        {
            // A direct authorise request is answered with a redirect whose query holds the code.
            var issued = HttpUtility.ParseQueryString(new Uri(Redirected(_server.AuthorizeEndpoint + "?client_id=" + ClientId + "&response_type=code&redirect_uri=" + HttpUtility.UrlEncode(RedirectUrl))).Query)["code"];
            // The code, and later the refresh token, are re-keyed to values containing +, / and =,
            // so redeeming them checks how the client encodes those characters.
            var code = Rename("_codes", issued, "c0de+x/y=");
            var helper = new OAuth2Helper(ClientId, _server.AuthorizeEndpoint, _server.TokenEndpoint, string.Empty, string.Empty, string.Empty, RedirectUrl, RedirectMethodType.RedirectURLExtract, FennoRen.OAuth2.Authentication.Enums.OAuth2GrantType.AuthorisationCodeGrant, PromptType.Standard);
            var refreshToken = Rename("_refreshTokens", helper.RequestNewAccessToken(code).Refresh_token, "r3fresh+x/y=");

            var tokens = new TokenRefresher().RefreshToken(ClientId, _server.TokenEndpoint, refreshToken);

            Assert.True(_server.IsAccessTokenValid(tokens.AccessToken));
        }

        [Fact]
        public void ExpiredRefreshTokenIsRefusedWithTheRefreshComError()
        {
            // A 200 ms lifetime and a 400 ms sleep leave the token at least 200 ms past expiry
            // when it is used.
            _server.RefreshTokenLifetime = TimeSpan.FromMilliseconds(200);
            var old = IssueRefreshToken();
            Thread.Sleep(400);

            var ex = Assert.Throws<COMException>(() => new TokenRefresher().RefreshToken(ClientId, _server.TokenEndpoint, old));

            // The literal is larger than int.MaxValue, so it is cast unchecked to compare with the
            // signed ErrorCode.
            Assert.Equal(unchecked((int)0x80040221), ex.ErrorCode);
        }

        [Fact]
        public void LogoutSendsClientIdAndClearsTokens()
        {
            var connection = new OAuth2Connection();
            // Authorises first so that the connection holds tokens for Logout to clear.
            RunWithBrowser(
                () => connection.Authorise(ClientId, _server.AuthorizeEndpoint, _server.TokenEndpoint, _server.LogoutEndpoint, "offline_access", RedirectUrl, "user@example.test"),
                form => LoadPage(form, Redirected(form.Url)));
            var refreshToken = connection.Tokens().RefreshToken;
            // Unused marks that no logout response was seen, and it stays that way if the browse
            // step never runs.
            var logoutStatus = HttpStatusCode.Unused;

            // The browse step only requests the logout URL and closes the form without loading a
            // page, so Logout is expected to return Unknown.
            var status = RunWithBrowser(connection.Logout, form =>
            {
                using (var response = Get(form.Url)) logoutStatus = response.StatusCode;
                form.Close();
            });

            Assert.Equal(HttpStatusCode.OK, logoutStatus);
            Assert.Equal(Statuses.AuthenticationStatus.Unknown, status);
            Assert.Null(connection.Tokens().AccessToken);
            // The refresh token issued before logout must now be refused.
            Assert.Throws<COMException>(() => new TokenRefresher().RefreshToken(ClientId, _server.TokenEndpoint, refreshToken));
        }

        // Runs the call on an STA thread; when its BrowserForm opens, 'browse' does what the
        // browser would (Mono's WebBrowser has no engine to load pages).
        private static T RunWithBrowser<T>(Func<T> call, Action<BrowserForm> browse)
        {
            // Both are written on the worker thread and read only after Join, which orders the
            // accesses.
            T result = default;
            Exception error = null;
            var thread = new Thread(() =>
            {
                BrowserForm shown = null;
                // Handles the first visible BrowserForm owned by this thread, only once; a failure
                // in browse is recorded and the form is closed so the blocked call can return.
                EventHandler idle = (s, e) =>
                {
                    var form = Application.OpenForms.OfType<BrowserForm>().FirstOrDefault(f => !f.InvokeRequired);
                    if (form == null || shown != null || !form.Visible) return;
                    shown = form;
                    try { browse(form); } catch (Exception ex) { error = ex; form.Close(); }
                };
                // Subscribed before the call, because the call runs the dialog's message loop,
                // which raises Idle on this thread.
                Application.Idle += idle;
                // Errors are stored rather than thrown, since an exception on this thread would
                // not surface as this test's failure.
                try { result = call(); } catch (Exception ex) { error = ex; }
                Application.Idle -= idle;
                // Mono's engine-less WebBrowser shuts its engine down for every browser when one is
                // disposed, so the dialog's browser is disposed here rather than by a later finalizer.
                shown?.Dispose();
            });
            // WinForms browser controls need a single-threaded apartment.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            // Fails after 60 seconds if the dialog never closes, then rethrows any recorded error
            // with its full text so the worker's stack trace shows.
            Assert.True(thread.Join(TimeSpan.FromSeconds(60)), "browser dialog did not close");
            if (error != null) throw new Xunit.Sdk.XunitException(error.ToString());
            return result;
        }

        private static HttpWebResponse Get(string url)
        {
            var request = (HttpWebRequest)WebRequest.Create(url);
            // Redirects are not followed, so callers see the 302 itself; error statuses come back
            // as their response, while failures with no response still throw.
            request.AllowAutoRedirect = false;
            try { return (HttpWebResponse)request.GetResponse(); }
            catch (WebException ex) when (ex.Response != null) { return (HttpWebResponse)ex.Response; }
        }

        // The authorise page of the identity provider answers with a redirect to redirect_uri.
        private static string Redirected(string authoriseUrl)
        {
            using (var response = Get(authoriseUrl))
            {
                // The authorise page must answer 302 Found; its Location header is the redirect
                // target, with the code in its query.
                Assert.Equal(HttpStatusCode.Found, response.StatusCode);
                return response.Headers[HttpResponseHeader.Location];
            }
        }

        // Gives the form's browser the page it arrived at, as a loaded (empty) document, and raises
        // DocumentCompleted the way the browser engine does.
        private static void LoadPage(BrowserForm form, string url)
        {
            // Sets the browser's private url and document fields, building the document with
            // HtmlDocument's three-argument non-public constructor, then calls the form's
            // DocumentCompleted handler with that URL.
            const BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Instance;
            var browser = (WebBrowser)typeof(BrowserForm).GetField("webBrowser", flags).GetValue(form);
            typeof(WebBrowser).GetField("url", flags).SetValue(browser, url);
            var document = typeof(HtmlDocument).GetConstructors(flags).Single(c => c.GetParameters().Length == 3).Invoke(new object[] { browser, null, null });
            typeof(WebBrowser).GetField("document", flags).SetValue(browser, document);
            typeof(BrowserForm).GetMethod("WebBrowser_DocumentCompleted", flags).Invoke(form, new object[] { browser, new WebBrowserDocumentCompletedEventArgs(new Uri(url)) });
        }

        private string Rename(string field, string key, string newKey)
        {
            var map = (System.Collections.IDictionary)typeof(IdentityServer).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(_server);
            // The entry is copied under the new key before the old key is removed, and the new key
            // is returned so callers can use it inline.
            map[newKey] = map[key];
            map.Remove(key);
            return newKey;
        }

        private string IssueRefreshToken()
        {
            // The authorise request carries the client id, the code response type and the encoded
            // redirect URI. The code is read from the Location query and redeemed through the
            // helper, with the remaining string arguments left empty.
            var code = HttpUtility.ParseQueryString(new Uri(Redirected(_server.AuthorizeEndpoint + "?client_id=" + ClientId + "&response_type=code&redirect_uri=" + HttpUtility.UrlEncode(RedirectUrl))).Query)["code"];
            var helper = new OAuth2Helper(ClientId, _server.AuthorizeEndpoint, _server.TokenEndpoint, string.Empty, string.Empty, string.Empty, RedirectUrl, RedirectMethodType.RedirectURLExtract, FennoRen.OAuth2.Authentication.Enums.OAuth2GrantType.AuthorisationCodeGrant, PromptType.Standard);
            return helper.RequestNewAccessToken(code).Refresh_token;
        }
    }
}
