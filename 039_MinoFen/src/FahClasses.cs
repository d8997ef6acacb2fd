/*
 * Reads and writes the class names that mark an element for repetition. Parse splits a class
 * attribute on spaces and keeps only "-bpa-fah-node-NAME", "-bpa-fah-row" and "-bpa-fah-row-NAME":
 * Classes lists the matched names so they can be stripped from the element, Node takes NAME and
 * Row records a row class. ToString builds the single class back from Row and Node, and
 * FahClassesBuilder sets the same two values fluently.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace MinoFen
{
    public class FahClassesBuilder
    {
        private bool row;
        private string node;

        private FahClassesBuilder()
        {
        }

        public static FahClassesBuilder New() => new FahClassesBuilder();

        public FahClasses Build() => new FahClasses { Row = row, Node = node };

        public FahClassesBuilder ForRow()
        {
            row = true;
            return this;
        }

        public FahClassesBuilder ForNode(string node)
        {
            this.node = node;
            return this;
        }
    }

    public class FahNodeClass
    {

    }

    public class FahRowNodeClass
    {
        public bool Row;
        public string Node;
    }


    public class FahClasses
    {
        private static readonly string[] ClassesSplitString = new[] { " " };
        private static readonly string[] ItemsSplitString = new[] { "-" };

        public IEnumerable<string> Classes;
        public bool Row;
        public string Node;

        private const string BpaMarker = "-bpa-fah-";
        private const string NodeMarker = "node";
        private const string RowMarker = "row";

        public static FahClasses Parse(string value)
        {
            return Parse((value ?? string.Empty).Split(ClassesSplitString, StringSplitOptions.RemoveEmptyEntries).Select(e => e.Trim()));
        }

        public static FahClasses Parse(IEnumerable<string> classes)
        {
            var list = new List<string>();
            var result = new FahClasses { Classes = list };

            void SetNode(string node)
            {
                if (result.Node != null)
                {
                    // One node name per element: a second node class, or a named row class
                    // alongside a node class, throws.
                    throw new Exception($"Multiple classes with node definition are not allowed");
                }
                result.Node = node;
            }

            foreach (var item in classes ?? Enumerable.Empty<string>())
            {
                if (item.StartsWith(BpaMarker))
                {
                    // The split stops at two parts, so a name may itself contain '-':
                    // "-bpa-fah-node-order-lines" gives node "order-lines".
                    var parts = item.Remove(0, BpaMarker.Length).Split(ItemsSplitString, 2, StringSplitOptions.RemoveEmptyEntries);
                    
                    // Other "-bpa-fah-" classes match no case, so they stay out of Classes and
                    // remain on the element.
                    switch(parts.FirstOrDefault() ?? null)
                    {
                        case NodeMarker:
                            {
                                // A bare "-bpa-fah-node" has no name and is rejected.
                                if (parts.Length != 2) throw new Exception($"Invalid node class: {item}");
                                list.Add(item);
                                SetNode(parts[1]);
                                break;
                            }
                        case RowMarker:
                            {
                                if (parts.Length < 1 || parts.Length > 2) throw new Exception($"Invalid row class: {item}");
                                list.Add(item);
                                if (parts.Length == 2)
                                {
                                    SetNode(parts[1]);
                                }
                                result.Row = true;
                                break;
                            }
                    }
                }
            }
            return result;
        }

        public override string ToString()
        {
            // Inverse of Parse for one class: Row false with a blank Node gives "", Node "items"
            // gives "-bpa-fah-node-items", Row with Node "items" gives "-bpa-fah-row-items", and
            // Row alone gives "-bpa-fah-row".
            if (!Row && string.IsNullOrWhiteSpace(Node)) return string.Empty;
            if (!Row) return BpaMarker + NodeMarker + "-" + Node;
            var result = BpaMarker + RowMarker;
            if (!string.IsNullOrWhiteSpace(Node))
            {
                result += "-" + Node;
            }
            return result;
        }
    }
}
