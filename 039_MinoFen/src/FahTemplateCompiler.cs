/*
 * Compiles an HTML template into Razor text. Compile parses the markup and rebuilds the tree by
 * shallow-cloning each node under its new parent; for an element carrying node or row marker
 * classes it removes those classes and inserts a FahForEachElement. A row class makes the loop
 * wrap the element so the element repeats, while a node class alone puts the loop inside the
 * element so its content repeats. Text nodes are wrapped in FahText, and the rebuilt tree is
 * written under a FahDocumentElement that passes each field to the OnField callback.
 */
using AngleSharp.Dom;
using AngleSharp.Html.Dom;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using AngleSharp;

namespace MinoFen
{
    public class FahTemplateCompilerOptions
    {
        public Action<IEnumerable<string>, string> OnField;
    }

    public class FahTemplateCompiler
    {
        private readonly FahTemplateCompilerOptions options;

        public FahTemplateCompiler()
            : this(new FahTemplateCompilerOptions())
        {

        }

        public FahTemplateCompiler(FahTemplateCompilerOptions options)
        {
            this.options = options;
        }

        public string Compile(string html)
        {
            html = html.Replace("@", "@@");
            var doc = HtmlFormatter.FromHtml(html);
            var html_root = doc.DocumentElement as IHtmlElement;

            if (html_root == null) return string.Empty;

            // A shallow clone: the root's children are added back one by one through Visit.
            var myClone = (IHtmlElement)html_root.Clone(false);
            INode root = myClone;
            INode target = myClone;
            
            var c = ProcessFahClasses(myClone);
            if (!string.IsNullOrWhiteSpace(c.Node))
            {
                var fahForEach = new FahForEachElement(myClone, c.Node);
                if (c.Row)
                {
                    // create foreach and move default chlidren there
                    fahForEach.AppendChild(myClone);
                    root = fahForEach;
                    target = myClone;
                }
                else
                {
                    myClone.AppendChild(fahForEach);
                    root = myClone;
                    target = fahForEach;
                }
            }
            foreach (var child in html_root.ChildNodes)
            {
                Visit(child, target);
            }
            using (var writer = new StringWriter())
            {
                new FahDocumentElement(doc, root as IHtmlElement)
                {
                    OnField = this.options.OnField
                }.ToHtml(writer, FahMarkupFormatter.Instance);
                return writer.ToString();
            }
        }

        private static FahClasses ProcessFahClasses(IHtmlElement e)
        {
            var classes = FahClasses.Parse(e.ClassList);
            ClenaupElementClasses(e, classes);
            return classes;
        }

        /// <summary>
        /// myClone is where the node's children go and inserted is what gets attached to parent;
        /// they differ only when a loop is added.
        /// </summary>
        private void Visit(INode node, INode parent)
        {
            var myClone = node.Clone(false);
            INode inserted = myClone;
            if (myClone is IHtmlElement e)
            {
                var classes = ProcessFahClasses(e);
                if (!string.IsNullOrWhiteSpace(classes.Node))
                {
                    inserted = new FahForEachElement(e, classes.Node);
                    if (classes.Row)
                    {
                        inserted.AppendChild(e);
                    }
                    else
                    {
                        e.AppendChild(inserted);
                        myClone = inserted;
                        inserted = e;
                    }
                }
            }
            // Only a plain text node can reach this test, since elements were handled above; the
            // wrapper keeps the parent's literal-text bit.
            if (inserted is IText t)
            {
                inserted = new FahText(t, HtmlElementHelper.GetLiteralFlag(parent));
            }
            parent.AppendChild(inserted);
            foreach (var child in node.ChildNodes)
            {
                Visit(child, myClone);
            }
        }

        private static void ClenaupElementClasses(IHtmlElement e, FahClasses classes)
        {
            if (!e.ClassList.Any()) return;
            e.ClassList.Remove(classes.Classes.ToArray());
            // A class attribute left empty is dropped so no class="" is written.
            if (!e.ClassList.Any() && e.Attributes.GetNamedItem("class") != null)
            {
                e.Attributes.RemoveNamedItem("class");
            }
        }
    }
}
