/*
 * Code-behind for a formula dialog template that connects a parameter list and a Syncfusion
 * EditControl to a view model it reaches only through dynamic data contexts. Double-clicking a
 * parameter passes it to the view model's CmdConfigureParameter command. Whenever the list's items
 * change, the handler reselects the row whose DisplayName matches the view model's
 * SelectedParameter. The editor is switched to a custom VBScriptLanguage. GetLexems builds token
 * definitions from an embedded XML reference and then appends fixed lexems for comments, string
 * literals and numbers.
 */
namespace BPAClientControl.BPAView.Templates.DialogDataTemplates
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using BPAClientServices.Model;
    using static BPAClientServices.Model.SystemFunctionItem;
    using Syncfusion.Windows.Edit;
    using System.Xml.Linq;

    public partial class Formula
    {
        /// <summary>
        /// Captured in Initialized; the collection-change handler and GetIndexOf depend on it, so
        /// the list must raise Initialized before its items change.
        /// </summary>
        private ListView _parameters;

        private void ParametersDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var listView = sender as ListView;

            if (listView.SelectedItem != null)
            {
                // The command is resolved at run time, so a data context without
                // CmdConfigureParameter throws a RuntimeBinderException here.
                dynamic view = listView.DataContext;

                view.CmdConfigureParameter.Execute(listView.SelectedItem);
            }
        }

        private void Initialized(object sender, EventArgs e)
        {
            var listView = sender as ListView;
            // Keeps the list and subscribes to its item changes so the selection can be restored
            // after the items are replaced.
            _parameters = listView;
            ((INotifyCollectionChanged)listView.Items).CollectionChanged += Formula_CollectionChanged;
        }

        private void EditControl_Initialized(object sender, EventArgs e)
        {
            var formulaEditor = sender as EditControl;
            var autocompletion = new VBScriptLanguage(formulaEditor);

            // Custom must be chosen for the editor to use the CustomLanguage assigned on the next
            // line.
            formulaEditor.DocumentLanguage = Languages.Custom;
            formulaEditor.CustomLanguage = autocompletion;

        }

        private IEnumerable<Lexem> GetLexems(FormatsCollection formats)
        {
            var systemFunctions = new List<Lexem>();
            // Loaded from the executing assembly's manifest resources, found by a partial name
            // match in FindResource.
            var xdoc =
                XDocument.Load(
                    GetResourceFileStream("VBScriptReference.xml",
                        Assembly.GetExecutingAssembly().GetName().Name));

            foreach (var format in formats)
            {
                // Only Category elements whose name attribute equals the format's FormatName are
                // used; elements without that attribute are skipped.
                var categories = xdoc.Descendants()
                    .Where(node => node.Name == "Category" && node.Attribute("name") != null &&
                                   node.Attribute("name").Value == format.FormatName);
                // Descendants also includes nested LangItems; an item whose text is exactly
                // "Function" is dropped through IsSpecial.
                var items = from c in categories.Descendants()
                    where c.Name == "LangItem"
                    where !IsSpecial(c.Value)
                    select c;
                foreach (var item in items)
                {
                    // For example, "Len()" becomes a FunctionToken with StartText "Len", while
                    // "If" becomes a KeywordToken.
                    if (item.Value.EndsWith("()"))
                    {
                        systemFunctions.Add(new Lexem
                            {
                                StartText = RemoveBraces(item.Value), ContainsEndText = false,
                                LexemType = EditTokenType.FunctionToken, IsMultiline = false, IsRegex = false,
                                FormatName = format.FormatName
                            }
                        );
                    }
                    else
                    {
                        systemFunctions.Add(new Lexem
                            {
                                StartText = item.Value,
                                LexemType = EditTokenType.KeywordToken, IsMultiline = false, IsRegex = false,
                                FormatName = format.FormatName
                            }
                        );
                    }
                }
            }

            // The fixed lexems are added after all the XML-derived entries.
            systemFunctions.AddRange(GetSpecial());

            return systemFunctions;
        }

        private IEnumerable<Lexem> GetSpecial()
        {
            // A comment runs from an apostrophe to the line break.
            yield return new Lexem
                {
                    StartText = "'",
                    EndText = @"\r\n",
                    LexemType = EditTokenType.MultilineToken,
                    ContainsEndText = true,
                    IsMultiline = false,
                    FormatName = "Comment"
                };
            yield return new Lexem
                {
                    StartText = "\"",
                    EndText = "\"",
                    LexemType = EditTokenType.MultilineToken,
                    ContainsEndText = true,
                    IsMultiline = false,
                    FormatName = "Literal"
                };
            // The anchored pattern only accepts a string made entirely of digits, such as "42".
            yield return new Lexem
                {
                    StartText = "^[0-9]+$",
                    IsRegex = true,
                    LexemType = EditTokenType.RegexToken,
                    IsMultiline = false,
                    FormatName = "Number"
                };
        }

        private bool IsSpecial(string name)
        {
            return name == "Function";
        }

        private string RemoveBraces(string value)
        {
            // TrimEnd strips every trailing parenthesis character, so "f(())" would become "f";
            // values without "()" are returned unchanged.
            if (value.EndsWith("()"))
                return value.TrimEnd('(', ')');

            return value;
        }

        public Stream GetResourceFileStream(string filename, string assemblyName)
        {
            var assembly = Assembly.Load(assemblyName);

            return Assembly.Load(assemblyName).GetManifestResourceStream(FindResource(filename, assembly));
        }

        private string FindResource(string filename, Assembly assembly)
        {
            // First throws InvalidOperationException when no resource name contains the filename;
            // when several names match, the first one listed is used.
            return assembly.GetManifestResourceNames().First(n => n.Contains(filename));
        }

        private void Formula_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            dynamic view = _parameters.DataContext;

            // Leaves the selection unchanged when the list has no data context yet.
            if (view == null) return;

            if (_parameters != null && view.SelectedParameter != null)
                _parameters.SelectedIndex = GetIndexOf(view.SelectedParameter);
        }

        /// <summary>
        /// Matches by DisplayName rather than by reference, so a re-created parameter with the same
        /// name is still found; returns -1 when nothing matches, which clears the ListView
        /// selection.
        /// </summary>
        private int GetIndexOf(FunctionParameter selectedParater)
        {
            for (int i = 0; i < _parameters.Items.Count; i++)
            {
                var parameter = _parameters.Items[i] as FunctionParameter;
                if (parameter != null && parameter.DisplayName == selectedParater.DisplayName)
                    return i;
            }

            return -1;
        }
    }
}
