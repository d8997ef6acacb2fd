/*
 * Serializes an AngleSharp element tree as a Razor template. FahDocumentElement is the root and
 * opens the template, FahForEachElement stands for a @foreach loop and FahText wraps a text node.
 * FahMarkupFormatter writes every node; in text, comments and attributes it runs FahTemplateLexer
 * and replaces each {{name}} field with a Razor expression from FahDocumentElement.MakeField,
 * which names the loop variable of the nearest enclosing data source and reports the chain of loop
 * node names to the OnField callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using AngleSharp.Html.Dom;
using AngleSharp.Dom;
using AngleSharp.Html;
using System.IO;
using AngleSharp;
using AngleSharp.Text;

namespace MinoFen
{
    public static class IElementExtensions
    {
        /// <summary>
        /// Climbs to the topmost element and casts it, so the node must sit under a
        /// FahDocumentElement or the cast throws; a node with no parent element is itself the
        /// result, and null input gives null.
        /// </summary>
        public static FahDocumentElement GetFahDocument(this INode e)
        {
            for(var node = e; node != null; node = node.ParentElement)
            {
                if (node.ParentElement == null) return (FahDocumentElement)node;
            }
            return null;
        }

        /// <summary>
        /// The search starts at the parent, so an element that is itself a data source finds the
        /// one enclosing it, not itself; null means no enclosing data source.
        /// </summary>
        public static IFahDataSourceElement GetFahDataSourceElement(this INode e)
        {
            for(var element = e.ParentElement; element != null; element = element.ParentElement)
            {
                if (element is IFahDataSourceElement ds) return ds;
            }
            return null;
        }
    }

    /// <summary>
    /// Reads AngleSharp's Flags property (public or not, by version) by reflection to copy only the LiteralText bit
    /// onto new elements.
    /// </summary>
    public static class HtmlElementHelper
    {
        private static readonly Type type = typeof(AngleSharp.Dom.Node);
        private static readonly System.Reflection.PropertyInfo flags = type.GetProperty("Flags", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);

        public static NodeFlags GetLiteralFlag(INode node)
        {
            return (NodeFlags)flags.GetValue(node) & NodeFlags.LiteralText;
        }
    }

    /// <summary>
    /// Wraps a text node in a synthetic "fahtext" element so the compiler can append it like any
    /// element; OpenTag and CloseTag return empty strings for it, so only the formatted text
    /// reaches the output.
    /// </summary>
    public class FahText : HtmlElement, IMarkupFormattable
    {
        private readonly IText e;

        public FahText(IText e, NodeFlags flags)
            : base((Document)e.Owner, "fahtext", null, flags)
        {
            this.e = e;
            AppendChild(e);
        }

        public new void ToHtml(TextWriter writer, IMarkupFormatter formatter)
        {
            writer.Write(formatter.Text(e));
        }
    }

    /// <summary>
    /// Root of the output tree; its Item "document" matches the variable declared in ToHtml, so
    /// fields outside every loop become @(document["name"]), and its null Node keeps it out of the
    /// path MakeField reports.
    /// </summary>
    public class FahDocumentElement : HtmlElement, IFahDataSourceElement, IMarkupFormattable
    {
        private const string DocumentName = "document";
        private INode docType;

        public FahDocumentElement(IHtmlDocument doc, IHtmlElement element)
            : base((element.Owner as Document), DocumentName, element.Prefix, HtmlElementHelper.GetLiteralFlag(element))
        {
            this.docType = doc.Doctype;
            AppendChild(element);
        }

        private INodeList ChildNodes => ((INode)this).ChildNodes;
        public Action<IEnumerable<string>, string> OnField;

        public string Node => null;

        public string Item => DocumentName;

        public IElement Element => this;

        public new void ToHtml(TextWriter writer, IMarkupFormatter formatter)
        {
            if (docType != null)
            {
                writer.Write(docType.ToHtml());
            }
            // Declares the Razor variable that top-level fields and loops read; it comes after the
            // doctype and before any markup.
            writer.Write("@{var document = Model.Document;}");
            ChildNodes.ToHtml(writer, formatter);
        }

        /// <summary>
        /// Example: a {{qty}} field inside loop "lines" nested in loop "orders" reports ids
        /// "orders", "lines" and returns @(document_orders_item_lines_item["qty"]).
        /// </summary>
        internal object MakeField(IFahDataSourceElement wrapper, string name)
        {
                IEnumerable<IFahDataSourceElement> Flat(IFahDataSourceElement item)
                {
                    // Walks from the wrapper outward through each enclosing data source up to the
                    // document root.
                    var current = wrapper;
                    while(current != null)
                    {
                        yield return current;
                        current = current.Element.GetFahDataSourceElement();
                    }
                }

                // Reversed to outermost first, and the document's null Node is dropped, leaving
                // only loop node names; the query is lazy, so it is evaluated only if the callback
                // enumerates it.
                var ids = Flat(wrapper).Reverse().Where(e => e.Node != null).Select(e => e.Node);
                OnField?.Invoke(ids, name);
                // The name comes from the lexer, which admits only letters, digits, '_', '-' and
                // '.', so it cannot close the string literal early.
                return $"@({wrapper.Item}[\"{name}\"])";
        }
    }

    public class FahForEachElement : HtmlElement, IFahDataSourceElement, IMarkupFormattable
    {
        public readonly string Node;

        private string ParentItemName => this.GetFahDataSourceElement()?.Item;
        string IFahDataSourceElement.Node => this.Node;

        /// <summary>
        /// Under the document this is document.Nodes["orders"] for node "orders"; inside a loop
        /// whose item is document_orders_item it is document_orders_item.Nodes["lines"]; with no
        /// enclosing data source it is Model.Document.
        /// </summary>
        private string DataSource
        {
            get
            {
                var parent = ParentItemName;
                if (parent == null) return $"Model.Document";
                return $"{parent}.Nodes[\"{Node}\"]";
            }
        }

        /// <summary>
        /// Prefixed with the parent's item name so nested loops get distinct variables, e.g.
        /// document_orders_item for node "orders" under the document.
        /// </summary>
        public string Item
        {
            get
            {
                var parent = ParentItemName;
                if (parent == null) return $"item";
                return $"{parent}_{Node}_item";
            }
        }

        public IElement Element => this;

        private INodeList ChildNodes => ((INode)this).ChildNodes;

        /// <summary>
        /// Takes owner, prefix and literal flag from e but does not adopt e; the caller decides
        /// whether e becomes its child or its parent.
        /// </summary>
        public FahForEachElement(IHtmlElement e, string node)
           : base((Document)e.Owner, "foreach", e.Prefix, HtmlElementHelper.GetLiteralFlag(e))
        {
            this.Node = node;
        }

        public new void ToHtml(TextWriter writer, IMarkupFormatter formatter)
        {
            writer.Write(RazorOpen);
            ChildNodes.ToHtml(writer, formatter);
            writer.Write("}");
        }

        internal string RazorOpen => $"@foreach(var {this.Item} in {DataSource}){{";
    }

    public class FahMarkupFormatter : IMarkupFormatter
    {
        public static readonly FahMarkupFormatter Instance = new FahMarkupFormatter();

        private static string XmlNamespaceLocalName(string name)
        {
            if (name != NamespaceNames.XmlNsPrefix)
            {
                return NamespaceNames.XmlNsPrefix + ":";
            }

            return name;
        }

        public string Attribute(IAttr attr)
        {
            return Attribute(attr, null, null);
        }

        /// <summary>
        /// Writes name="value": plain text is escaped for a double-quoted attribute while fields
        /// become unescaped Razor expressions, e.g. title="A &amp; {{name}}" under the document
        /// gives title="A &amp;amp; @(document["name"])".
        /// </summary>
        public string Attribute(IAttr attr, IFahDataSourceElement wrapper, FahDocumentElement doc)
        {
            // ToPool in the finally block returns the pooled builder's text and releases the
            // builder even if a step throws.
            var sb = StringBuilderPool.Obtain();
            string result;
            try
            {
                AppendName(attr, sb);
                sb.Append('=').Append('"');
                var value = attr.Value;
                var lexer = new FahTemplateLexer(value);
                while(true)
                {
                    var token = lexer.GetNext();
                    switch(token.Kind)
                    {
                        case TokenKind.Value: {
                            var v = token.ToString();
                            for(int i=0; i<v.Length; i++)
                            {
                                switch(v[i])
                                {
                                    case '&':
                                        sb.Append("&amp;");
                                        break;
                                    case '\xa0':
                                        sb.Append("&nbsp;");
                                        break;
                                    case '"':
                                        sb.Append("&quot;");
                                        break;
                                    default:
                                        sb.Append(v[i]);
                                        break;
                                }
                            }
                            break;
                        }
                        case TokenKind.Field: {
                            var r = doc.MakeField(wrapper, token.ToString());
                            sb.Append(r);
                            break;
                        }
                    }
                    if (token.Kind == TokenKind.Eof) break;
                }

                sb.Append('"');
            }
            finally
            {
                result = sb.ToPool();
            }
            return result;
        }

        /// <summary>
        /// Follows the HTML rules for attribute names: no namespace gives the bare local name, XML
        /// and XLink attributes get their fixed prefixes, and any other namespace keeps the
        /// qualified Name.
        /// </summary>
        private static void AppendName(IAttr attr, StringBuilder sb)
        {
            var namespaceUri = attr.NamespaceUri;
            var localName = attr.LocalName;

            if (string.IsNullOrEmpty(namespaceUri))
            {
                sb.Append(localName);
                return;
            }
            else if (namespaceUri.Is(NamespaceNames.XmlUri))
            {
                sb.Append(NamespaceNames.XmlPrefix).Append(':').Append(localName);
                return;
            }
            else if (namespaceUri.Is(NamespaceNames.XLinkUri))
            {
                sb.Append(NamespaceNames.XLinkPrefix).Append(':').Append(localName);
                return;
            }
            else if (namespaceUri.Is(NamespaceNames.XmlNsUri))
            {
                sb.Append(XmlNamespaceLocalName(localName));
                return;
            }

            sb.Append(attr.Name);
        }

        public string CloseTag(IElement element, bool selfClosing)
        {
            // AngleSharp writes nested elements through the formatter, not through their own
            // ToHtml, so the loop and text wrappers are written here as well.
            if (element is FahForEachElement) return "}";
            if (element is FahText) return string.Empty;
            return HtmlMarkupFormatter.Instance.CloseTag(element, selfClosing);
        }

        public string Comment(IComment comment)
        {
            // Comments get the same field expansion as text, using the data source around the
            // comment.
            var ds = comment.GetFahDataSourceElement();
            var text = ProcessText(comment.TextContent, ds);
            return "<!--" + text + "-->";
        }

        public string Doctype(IDocumentType doctype)
        {
            return HtmlMarkupFormatter.Instance.Doctype(doctype);
        }

        public string OpenTag(IElement element, bool selfClosing)
        {
            // Loops and text wrappers produce no HTML tag: a loop opens its Razor block and a text
            // wrapper writes nothing.
            if (element is FahForEachElement loop) return loop.RazorOpen;
            if (element is FahText) return string.Empty;
            var doc = element.GetFahDocument();
            var ds = element.GetFahDataSourceElement();

            var sb = StringBuilderPool.Obtain();
            string result;
            try
            {
                sb.Append('<');

                if (!string.IsNullOrEmpty(element.Prefix))
                {
                    sb.Append(element.Prefix);
                    sb.Append(':');
                }

                sb.Append(element.LocalName);

                foreach (var attribute in element.Attributes)
                {
                    sb.Append(" ").Append(Attribute(attribute, ds, doc));
                }

                sb.Append('>');
            }
            finally
            {
                result = sb.ToPool();
            }
            return result;
        }

        public string Processing(IProcessingInstruction processing)
        {
            return HtmlMarkupFormatter.Instance.Processing(processing);
        }

        /// <summary>
        /// Script and style text is written as it stands, without field expansion.
        /// </summary>
        public string LiteralText(ICharacterData text)
        {
            return HtmlMarkupFormatter.Instance.LiteralText(text);
        }

        public string Text(ICharacterData text)
        {
            var ds = text.ParentElement?.GetFahDataSourceElement();
            // AngleSharp escapes the text first; braces and field names pass through unchanged, so
            // fields are still found and the inserted expressions are not escaped again.
            return ProcessText(text.ToHtml(), ds);
        }

        /// <summary>
        /// Value runs are copied unchanged, so callers pass text already in final form; the wrapper
        /// must not be null because its element locates the document. Example: "Total: {{sum}}"
        /// under the document becomes "Total: @(document["sum"])".
        /// </summary>
        public static string ProcessText(string text, IFahDataSourceElement wrapper)
        {
            var doc = wrapper.Element.GetFahDocument();
            var sb = StringBuilderPool.Obtain();
            string result;
            try
            {
                var lexer = new FahTemplateLexer(text);
                while (true)
                {
                    var token = lexer.GetNext();
                    switch(token.Kind)
                    {
                        case TokenKind.Value:
                            sb.Append(token.ToString());
                            break;
                        case TokenKind.Field: {
                            var field = doc.MakeField(wrapper, token.ToString());
                            sb.Append(field);
                            break;
                        }
                    }
                    if(token.Kind == TokenKind.Eof)
                    {
                        break;
                    }
                }
            }
            finally
            {
                result = sb.ToPool();
            }
            return result;
        }
    }
}
