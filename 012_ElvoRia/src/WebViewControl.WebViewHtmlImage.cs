/*
 * Builds an img tag for insertion from a source and optional alternate text.
 */
using DrasaFen;

namespace ElvoRia
{
    partial class WebViewControl
    {
        private class WebViewHtmlImage : IWebViewValue
        {
            #region Public Fields

            public string Source, AlternateText;

            #endregion Public Fields
            #region Public Properties

            public string Html
            {
                get
                {
                    string tag = "<img src=\"" + WebViewValue.FromText(Source).Html + "\"";
                    // The alt attribute is left out when AlternateText is null or empty, which
                    // gives a tag with only the src attribute, built from FromText(Source).Html.
                    if (!string.IsNullOrEmpty(AlternateText))
                    {
                        tag += " alt=\"" + WebViewValue.FromText(AlternateText).Html + "\"";
                    }
                    tag += ">";
                    return tag;
                }
            }

            #endregion Public Properties
        }
    }
}
