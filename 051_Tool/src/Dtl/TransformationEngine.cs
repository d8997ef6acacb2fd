using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Dtl.Shared.DataObjects
{
    /// <summary>
    /// Applies a transformation to a source document. The destination paths of the mappings make
    /// up the output tree, in mapping order:
    /// - an element mapped from a source path is written once per source item found, and the
    ///   items below it read their sources relative to that item; when it holds no elements it
    ///   takes the item's text;
    /// - an attribute takes the first source item's text;
    /// - an element with no mapping of its own is written once, as a container;
    /// - a "$Name" source gives the parameter's value, written once.
    /// </summary>
    public class TransformationEngine
    {
        private class Target
        {
            public string Name;
            public bool IsAttribute;
            public string Path;
            public Mapping Mapping;
            public readonly List<Target> Children = new List<Target>();
        }

        private readonly Transformation _transformation;
        private readonly Func<string, string> _parameterValue;

        public TransformationEngine(Transformation transformation, Func<string, string> parameterValue)
        {
            _transformation = transformation;
            _parameterValue = parameterValue;
        }

        /// <summary>
        /// The output document, or null when the transformation has no mappings.
        /// </summary>
        public XmlDocument Transform(XmlDocument source)
        {
            var roots = BuildTargets();
            if (roots.Count == 0)
            {
                return null;
            }

            if (roots.Count > 1)
            {
                throw new InvalidOperationException("The mappings write to more than one output root element: " + string.Join(", ", roots.Select(r => r.Name)));
            }

            var output = new XmlDocument();
            var context = new SourceContext(source, source, string.Empty);
            Write(roots[0], context, output, output);
            return output;
        }

        private List<Target> BuildTargets()
        {
            var roots = new List<Target>();
            foreach (var mapping in _transformation.Mappings)
            {
                var parts = mapping.Destination.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
                var level = roots;
                Target target = null;
                var path = string.Empty;
                foreach (var part in parts)
                {
                    path += "/" + part;
                    target = level.FirstOrDefault(t => t.Path == path);
                    if (target == null)
                    {
                        target = new Target
                        {
                            Name = part.TrimStart('@'),
                            IsAttribute = part.StartsWith("@"),
                            Path = path
                        };
                        level.Add(target);
                    }

                    level = target.Children;
                }

                if (target != null)
                {
                    target.Mapping = mapping;
                }
            }

            return roots;
        }

        private class SourceContext
        {
            public SourceContext(XmlDocument document, XmlNode node, string path)
            {
                Document = document;
                Node = node;
                Path = path;
            }

            public XmlDocument Document { get; }
            public XmlNode Node { get; }
            public string Path { get; }
        }

        private void Write(Target target, SourceContext context, XmlDocument output, XmlNode parent)
        {
            var mapping = target.Mapping;

            if (target.IsAttribute)
            {
                string value = null;
                if (mapping != null)
                {
                    value = mapping.IsParameterSource
                        ? _parameterValue(mapping.Source.Substring(1))
                        : Select(context, mapping.Source).Select(TextOf).FirstOrDefault();
                }

                if (value != null)
                {
                    ((XmlElement)parent).SetAttribute(target.Name, value);
                }

                return;
            }

            if (mapping == null)
            {
                WriteElement(target, context, output, parent, null);
                return;
            }

            if (mapping.IsParameterSource)
            {
                WriteElement(target, context, output, parent, _parameterValue(mapping.Source.Substring(1)) ?? string.Empty);
                return;
            }

            var holdsElements = target.Children.Any(c => !c.IsAttribute);
            foreach (var item in Select(context, mapping.Source))
            {
                var itemContext = new SourceContext(context.Document, item, Normalise(mapping.Source));
                WriteElement(target, itemContext, output, parent, holdsElements ? null : TextOf(item));
            }
        }

        private void WriteElement(Target target, SourceContext context, XmlDocument output, XmlNode parent, string text)
        {
            var element = output.CreateElement(target.Name);
            parent.AppendChild(element);

            // Attributes first, so they are set before any child content.
            foreach (var child in target.Children.Where(c => c.IsAttribute))
            {
                Write(child, context, output, element);
            }

            if (text != null)
            {
                element.AppendChild(output.CreateTextNode(text));
            }

            foreach (var child in target.Children.Where(c => !c.IsAttribute))
            {
                Write(child, context, output, element);
            }
        }

        private static string Normalise(string path)
        {
            return "/" + string.Join("/", path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries));
        }

        /// <summary>
        /// The source items at path: read relative to the current item when the path lies below
        /// it, from the document root otherwise. Names match whatever their namespace.
        /// </summary>
        private static IEnumerable<XmlNode> Select(SourceContext context, string path)
        {
            path = Normalise(path);
            XmlNode from;
            string relative;
            if (context.Path.Length > 0 && path == context.Path)
            {
                return new[] { context.Node };
            }

            if (context.Path.Length > 0 && path.StartsWith(context.Path + "/"))
            {
                from = context.Node;
                relative = path.Substring(context.Path.Length + 1);
            }
            else
            {
                from = context.Document;
                relative = path.Substring(1);
            }

            if (relative.Length == 0)
            {
                return Enumerable.Empty<XmlNode>();
            }

            var steps = relative.Split('/').Select(step => step.StartsWith("@")
                ? "@*[local-name()='" + step.Substring(1) + "']"
                : "*[local-name()='" + step + "']");
            return from.SelectNodes(string.Join("/", steps)).Cast<XmlNode>().ToList();
        }

        private static string TextOf(XmlNode node)
        {
            return node is XmlAttribute attribute ? attribute.Value : node.InnerText;
        }
    }
}
