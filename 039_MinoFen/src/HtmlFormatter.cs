using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using AngleSharp;
using AngleSharp.Dom;
using AngleSharp.Html.Dom;
using AngleSharp.Html.Parser;
using MelvitoData;

namespace MinoFen
{
    public enum TokenKind
    {
        Value,
        Field,
        Eof,
    }

    /// <summary>
    /// An element that opens a data scope in the template: the document itself or a loop over a
    /// node's rows. Item is the Razor variable of the current row, Node the node id (null for the
    /// document).
    /// </summary>
    public interface IFahDataSourceElement
    {
        string Node { get; }
        string Item { get; }
        IElement Element { get; }
    }

    /// <summary>
    /// The template as the WYSIWYG editor holds it: the markup without its doctype, which is kept
    /// aside and put back when the template is read from the editor.
    /// </summary>
    public class WysiwygHtml
    {
        public readonly string DocType;
        public readonly string Value;

        public WysiwygHtml(string docType, string value)
        {
            DocType = docType;
            Value = value;
        }
    }

    public static class HtmlFormatter
    {
        public static IHtmlDocument FromHtml(string html)
        {
            return new HtmlParser().ParseDocument(html ?? string.Empty);
        }

        public static WysiwygHtml ToWysiwyg(string html)
        {
            var doc = FromHtml(html);
            var docType = doc.Doctype?.ToHtml();
            return new WysiwygHtml(docType, doc.DocumentElement?.OuterHtml ?? string.Empty);
        }

        public static string FromWysiwyg(WysiwygHtml wysiwyg)
        {
            return (wysiwyg.DocType ?? string.Empty) + wysiwyg.Value;
        }
    }

    public class HtmlFile
    {
        public string Path { get; private set; }
        public string Html { get; private set; }

        /// <summary>
        /// The encoding is taken from a byte order mark when there is one, otherwise UTF-8.
        /// </summary>
        public static HtmlFile Read(string path)
        {
            return new HtmlFile { Path = path, Html = File.ReadAllText(path, Encoding.UTF8) };
        }

        public static void Write(string path, string html)
        {
            File.WriteAllText(path, html ?? string.Empty, Encoding.UTF8);
        }
    }

    /// <summary>
    /// A rendered document loaded for post-processing of its images before it is written out.
    /// </summary>
    public class HtmlProcessor
    {
        public class Image
        {
            private readonly IElement element;

            internal Image(IElement element)
            {
                this.element = element;
                Source = element.GetAttribute("src");
            }

            public string Source { get; set; }

            /// <summary>Only a handled image gets its new Source written back.</summary>
            public bool Handled { get; set; }

            internal void Apply()
            {
                if (Handled) element.SetAttribute("src", Source);
            }
        }

        private readonly IHtmlDocument doc;

        private HtmlProcessor(IHtmlDocument doc)
        {
            this.doc = doc;
        }

        public static HtmlProcessor FromStream(Stream stream, bool leaveOpen)
        {
            string html;
            using (var reader = new StreamReader(stream, Encoding.UTF8, true, 4096, leaveOpen))
            {
                html = reader.ReadToEnd();
            }
            return new HtmlProcessor(HtmlFormatter.FromHtml(html));
        }

        public void ProcessImages(Action<Image> cb)
        {
            foreach (var element in doc.Images.ToArray())
            {
                if (string.IsNullOrEmpty(element.GetAttribute("src"))) continue;
                var image = new Image(element);
                cb(image);
                image.Apply();
            }
        }

        public void Write(Stream output)
        {
            var writer = new StreamWriter(output, new UTF8Encoding(false), 4096, true);
            doc.ToHtml(writer, AngleSharp.Html.HtmlMarkupFormatter.Instance);
            writer.Flush();
        }
    }

    public class ResourceProcessorOptions
    {
        /// <summary>Resources stored in the step.</summary>
        public IEnumerable<ResourceData> Embedded;
        /// <summary>Opens a local file named by an image source.</summary>
        public Func<string, Stream> FileResolver;
        /// <summary>Receives each attachment once: data, name and MIME type.</summary>
        public Action<Stream, string, string> OnAttachment;
    }

    /// <summary>
    /// Turns image sources that name a stored resource or an allowed local file into attachments of
    /// the document; web, data and cid sources are left alone.
    /// </summary>
    public class ResourceProcessor
    {
        public class Result
        {
            public bool Handled;
            public string Name;
        }

        private static readonly Dictionary<string, string> MimeTypes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { ".bmp", "image/bmp" },
            { ".gif", "image/gif" },
            { ".hdp", "image/vnd.ms-photo" },
            { ".jpeg", "image/jpeg" },
            { ".jpg", "image/jpeg" },
            { ".jxr", "image/vnd.ms-photo" },
            { ".png", "image/png" },
            { ".svg", "image/svg+xml" },
            { ".wdp", "image/vnd.ms-photo" },
            { ".css", "text/css" },
            { ".htm", "text/html" },
            { ".html", "text/html" },
            { ".js", "application/javascript" },
            { ".xml", "text/xml" },
        };

        private readonly ResourceProcessorOptions options;
        private readonly Dictionary<string, Result> done = new Dictionary<string, Result>();

        public ResourceProcessor(ResourceProcessorOptions options)
        {
            this.options = options;
        }

        private static string GetMimeType(string name)
        {
            string ext;
            try { ext = Path.GetExtension(name); } catch (ArgumentException) { ext = null; }
            return ext != null && MimeTypes.TryGetValue(ext, out var mime) ? mime : "application/octet-stream";
        }

        public Result Process(string src)
        {
            if (string.IsNullOrEmpty(src)) return new Result { Handled = false, Name = src };
            if (done.TryGetValue(src, out var known)) return known;

            Result result;
            var embedded = options.Embedded?.FirstOrDefault(e => e.Name == src);
            if (embedded != null)
            {
                options.OnAttachment?.Invoke(new MemoryStream(embedded.Data ?? new byte[0], false), embedded.Name, embedded.MimeType ?? GetMimeType(embedded.Name));
                result = new Result { Handled = true, Name = embedded.Name };
            }
            else if (IsLocalPath(src) && FileExtension.IsAllowedAttachment(src) && options.FileResolver != null)
            {
                var name = Path.GetFileName(src);
                options.OnAttachment?.Invoke(options.FileResolver(src), name, GetMimeType(name));
                result = new Result { Handled = true, Name = name };
            }
            else
            {
                result = new Result { Handled = false, Name = src };
            }
            done[src] = result;
            return result;
        }

        private static bool IsLocalPath(string src)
        {
            if (Uri.TryCreate(src, UriKind.Absolute, out var uri))
            {
                return uri.IsFile;
            }
            try { return Path.IsPathRooted(src); } catch (ArgumentException) { return false; }
        }
    }
}
