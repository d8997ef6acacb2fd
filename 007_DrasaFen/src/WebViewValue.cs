/*
 * Builds HTML table markup from nested values: text or raw HTML wrapped as a value, cells around a
 * value, rows around cells, a body around rows, and a header row around column values. Each Html
 * getter rebuilds its string on every read by joining its children's Html in order, so the output
 * follows the current contents of the stored sequences. Class attributes come from the Classes
 * object's ToString and are left out when that is null or whitespace.
 */
using MinoFen;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace DrasaFen
{
    public class WebViewValue : IWebViewValue
    {
        public string Html { get; }

        /// <summary>
        /// Encodes the text so markup characters show as literal text, for example "a&lt;b" becomes
        /// "a&amp;lt;b".
        /// </summary>
        public static IWebViewValue FromText(string text)
        {
            return new WebViewValue(System.Web.HttpUtility.HtmlEncode(text));
        }
        /// <summary>
        /// Stores the string as given, with no encoding, so it is inserted into the page as markup.
        /// </summary>
        public static IWebViewValue FromHtml(string html)
        {
            return new WebViewValue(html);
        }

        public WebViewValue(string html)
        {
            Html = html;
        }
    }

    public class WebViewTableCell : IWebViewValue
    {
        public readonly IWebViewValue Value;
        public readonly int Span;
        public readonly FahClasses Classes;

        /// <summary>
        /// Span defaults to 1, a normal single-column cell, and classes to none.
        /// </summary>
        public WebViewTableCell(IWebViewValue value, int span = 1, FahClasses classes = null)
        {
            Value = value;
            Span = span;
            Classes = classes;
        }
        public string Html
        {
            get
            {
                StringBuilder h = new StringBuilder();
                h.Append("<td");
                // A span of 1 writes no colspan attribute, while a span of 3 writes colspan="3".
                if (Span != 1)
                {
                    h.Append($" colspan=\"{Span}\"");
                }
                var cls = Classes?.ToString();
                if (!(string.IsNullOrWhiteSpace(cls)))
                {
                    h.Append($" class=\"{cls}\"");
                }
                // A null Value leaves the cell empty instead of failing.
                h.Append($">{Value?.Html}</td>");
                return h.ToString();
            }
        }
    }
    public class WebViewTableRow : IWebViewValue
    {
        public readonly FahClasses Classes;
        public readonly IEnumerable<WebViewTableCell> Cells;
        public WebViewTableRow(IEnumerable<WebViewTableCell> cells, FahClasses classes = null)
        {
            Classes = classes;
            Cells = cells;
        }
        public string Html
        {
            get
            {
                StringBuilder h = new StringBuilder();
                h.Append("<tr");
                var cls = Classes?.ToString();
                if (!(string.IsNullOrWhiteSpace(cls)))
                {
                    h.Append($" class=\"{cls}\"");
                }
                h.Append(">");
                // A null Cells sequence renders an empty row, "<tr></tr>".
                if (Cells != null)
                {
                    // Cells is enumerated on every read of Html, so a lazy sequence is evaluated
                    // again each time.
                    foreach (WebViewTableCell cell in Cells)
                    {
                        h.Append(cell.Html ?? "");
                    }
                }
                h.Append("</tr>");
                return h.ToString();
            }
        }
    }



    public class WebViewTableBody : IWebViewValue
    {
        public readonly IEnumerable<WebViewTableRow> Rows;
        public readonly FahClasses Classes;
        public WebViewTableBody(IEnumerable<WebViewTableRow> rows, FahClasses classes = null)
        {
            Rows = rows;
            Classes = classes;
        }
        public string Html
        {
            get
            {
                StringBuilder h = new StringBuilder();
                h.Append("<tbody");
                var cls = Classes?.ToString();
                if (!(string.IsNullOrWhiteSpace(cls)))
                {
                    h.Append($" class=\"{cls}\"");
                }
                h.Append(">");
                // A null Rows sequence renders an empty body, "<tbody></tbody>", with any class
                // attribute kept.
                if (Rows != null)
                {
                    foreach (WebViewTableRow r in Rows)
                    {
                        h.Append(r.Html ?? "");
                    }
                }
                h.Append("</tbody>");
                return h.ToString();
            }
        }
    }



    public class WebViewTableHead : IWebViewValue
    {
        public readonly IEnumerable<IWebViewValue> Columns;

        public WebViewTableHead(IEnumerable<IWebViewValue> columns)
        {
            Columns = columns;
        }
        public string Html
        {
            get
            {
                StringBuilder h = new StringBuilder();
                // All columns go into a single header row, and unlike the other types no class
                // attribute is written.
                h.Append("<thead><tr>");
                if (Columns != null)
                {
                    foreach (var col in Columns)
                    {
                        h.Append($"<th>{col.Html}</th>");
                    }
                }
                h.Append("</tr></thead>");
                return h.ToString();
            }
        }
    }

}
