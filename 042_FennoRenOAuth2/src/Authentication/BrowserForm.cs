/*
 * Shows an OAuth2 sign-in page in an embedded browser and captures what the provider returns. The
 * caller sets Url, RedirectMethod, GrantType and RedirectUri, opens the local callback host if
 * needed, then shows the form, and Load navigates to Url. Depending on RedirectMethod, the result
 * is read from a page title, received through AuthComplete by this same object acting as the WCF
 * service, or parsed from the final browser URL. Each path stores state, code and possibly an
 * access token, then closes the form so the caller can read the properties.
 */
namespace FennoRen.OAuth2.Authentication
{
  using System.ComponentModel;
  using System.ServiceModel;
  using System.ServiceModel.Web;
  using System.Web;
  using System.Windows.Forms;
  using System.Xml;
  using FennoRen.OAuth2.Authentication.Enums;

  /// <summary>
  /// Form to host the web browser
  /// </summary>
  [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
  public class BrowserForm : Form, IAuthContract
  {
      #region Variables

      /// <summary>
      /// Fills the {0} placeholder of RedirectUri when the callback host opens; shared by all
      /// instances.
      /// </summary>
      private static int _basePortNumber = 54300;

      private string _url; // Start Url
      private string _authenticationCode; // Authentication Code
      private string _stateInfo; // State Info Returned
      private string _accessToken;
      private RedirectMethodType _redirectMethod;
      private string _redirectUri;
      private OAuth2GrantType _grantType;
      /// <summary>
      /// Null unless SetupCallbackHttpHost ran; closed and cleared when the form closes.
      /// </summary>
      private WebServiceHost _serviceHost;

      private System.ComponentModel.IContainer components = null;

      private System.Windows.Forms.WebBrowser webBrowser;

      #endregion

      #region Constructor

      public BrowserForm()
      {
          InitializeComponent();
      }

      #endregion

      #region Callback Host

      /// <summary>
      /// Formats RedirectUri so its {0} placeholder becomes 54300, then opens a WCF host at that
      /// address that serves this form as the IAuthContract service, which the singleton instance
      /// mode on the class allows. RedirectUri must be set first, and the returned address is the
      /// one the authorisation request must use.
      /// </summary>
      public string SetupCallbackHttpHost()
      {
          var uri = string.Format(_redirectUri, _basePortNumber);

          var addr = new System.Uri(uri);

          // Step 1 Create the WebServiceHost.
          _serviceHost = new WebServiceHost(this, new System.Uri[] { addr });

          //Add the endpoint

          _serviceHost.AddServiceEndpoint(typeof(IAuthContract),
                                        new WebHttpBinding(),
                                        "");

          // Step 3 Open the host and start listening for incoming messages.

          _serviceHost.Open();

          return uri;
      }

      #endregion

      #region Service Events

      /// <summary>
      /// Called when the browser follows the redirect to the local host; the returned marker is
      /// what DocumentCompleted looks for before closing the form.
      /// </summary>
      public string AuthComplete(string state, string code, string error, string errorDescription)
      {
          _stateInfo = state;
          _authenticationCode = code;
          return "CallbackComplete";
      }

      #endregion

      #region Properties

      public string Url
      {
          get { return _url; }
          set { _url = value; }
      }

      public string AuthorisationCode
      {
          get { return _authenticationCode; }
          set { _authenticationCode = value; }
      }

      public string AccessToken
      {
          get { return _accessToken; }
          set { _accessToken = value; }
      }

      public string StateInfo
      {
          get { return _stateInfo; }
          set { _stateInfo = value; }
      }

      public RedirectMethodType RedirectMethod
      {
          get { return _redirectMethod; }
          set { _redirectMethod = value; }
      }

      public string RedirectUri
      {
          get { return _redirectUri; }
          set { _redirectUri = value; }
      }

      public OAuth2GrantType GrantType
      {
          get { return _grantType; }
          set { _grantType = value; }
      }

      #endregion

      #region Form Events

      private void BrowserForm_Load(object sender, System.EventArgs e)
      {
          webBrowser.Navigate(_url);
      }

      /// <summary>
      /// Closing the host frees the fixed port so a later form can listen on it again.
      /// </summary>
      private void BrowserForm_FormClosed(object sender, FormClosedEventArgs e)
      {
          // close the service,
          if (_serviceHost is object)
          {
              _serviceHost.Close();
              _serviceHost = null;
          }
      }

      private void WebBrowser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
      {
          var windowsTitle = webBrowser.Document.Title;

          switch (_redirectMethod)
          {
              // Out-of-band pages put the result in the title: "Success state=ab&code=cd" yields
              // state ab and code cd, while other titles leave the form open.
              case RedirectMethodType.RedirectOOB:

                  // Parse Results
                  if (windowsTitle.Length >= 8 && windowsTitle.Substring(0, 8) == "Success ")
                  {
                      var fields = HttpUtility.ParseQueryString(webBrowser.Document.Title.Substring(8));
                      _stateInfo = fields["state"];
                      _authenticationCode = fields["code"];
                      Close();
                  }
                  break;

              case RedirectMethodType.RedirectLocalhostPort:
                  var xmlDoc = new XmlDocument();
                  try
                  {
                      // The WCF reply is XML whose first node holds the marker; a body that is not
                      // XML throws and is ignored, which keeps the form open.
                      xmlDoc.LoadXml(webBrowser.Document.Body.OuterText);

                      if (xmlDoc.FirstChild.InnerText == "CallbackComplete")
                      {
                          Close();
                      }
                  }
                  catch (System.Exception)
                  {

                  }

                  break;

              case RedirectMethodType.RedirectURLExtract:

                  System.Uri returnUrl;

                  // Implicit-grant results follow '#', so the fragment is moved into the query
                  // before it is read.
                  if (_grantType == OAuth2GrantType.ImplicitGrant)
                  {
                      returnUrl = webBrowser.Url.FragmentToQueryString();
                  }
                  else
                  {
                      returnUrl = webBrowser.Url;
                  }

                  // Only scheme, host and path are compared, case-sensitively, so RedirectUri must
                  // be stored without a port or query to match.
                  if (string.Compare(returnUrl.Scheme + "://" + returnUrl.Host + returnUrl.LocalPath, _redirectUri) == 0)
                  {
                      var fields = HttpUtility.ParseQueryString(returnUrl.Query);
                      _stateInfo = fields["state"];
                      _authenticationCode = fields["code"];
                      _accessToken = fields["access_token"];
                      Close();
                  }
                  break;
          }
      }

      private void WebBrowser_Navigated(object sender, WebBrowserNavigatedEventArgs e)
      {

      }

      #endregion

      /// <summary> 
      /// Clean up any resources being used.
      /// </summary>
      /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
      protected override void Dispose(bool disposing)
      {
          if (disposing && (components != null))
          {
              components.Dispose();
          }
          base.Dispose(disposing);
      }

      #region Windows Form Designer generated code

      /// <summary>
      /// Required method for Designer support - do not modify
      /// the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent()
      {
          this.webBrowser = new System.Windows.Forms.WebBrowser();
          this.SuspendLayout();
          // 
          // webBrowser
          // 
          this.webBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
          this.webBrowser.Location = new System.Drawing.Point(0, 0);
          this.webBrowser.MinimumSize = new System.Drawing.Size(20, 20);
          this.webBrowser.Name = "webBrowser";
          this.webBrowser.Size = new System.Drawing.Size(1032, 768);
          this.webBrowser.TabIndex = 0;
          this.webBrowser.DocumentCompleted += new System.Windows.Forms.WebBrowserDocumentCompletedEventHandler(this.WebBrowser_DocumentCompleted);
          this.webBrowser.Navigated += new System.Windows.Forms.WebBrowserNavigatedEventHandler(this.WebBrowser_Navigated);
          // 
          // BrowserForm
          // 
          this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
          this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
          this.ClientSize = new System.Drawing.Size(1032, 768);
          this.Controls.Add(this.webBrowser);
          this.Name = "BrowserForm";
          this.ShowIcon = false;
          this.Text = "Authorisation Console";
          this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.BrowserForm_FormClosed);
          base.Load += new System.EventHandler(this.BrowserForm_Load);
          this.ResumeLayout(false);
      }

      #endregion
  }
}
