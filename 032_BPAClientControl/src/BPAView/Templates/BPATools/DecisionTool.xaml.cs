/*
 * Code-behind for the decision-tool resource dictionary. It keeps a decision step's display name
 * in step with its text box, and puts a save-or-discard prompt in front of the configure button.
 * It also builds VBScript highlighting lexems from an embedded reference XML, and unwraps dropped
 * "{=...}" text. The lexem path reads the XML through GetResourceFileStream and FindResource,
 * turns LangItem entries into operator or keyword lexems for each format, then appends the fixed
 * rules from GetSpecial.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;
using BPAClientServices.Model;
using BPAClientServices.ViewModelBase.Commands;
using Syncfusion.Windows.Edit;

namespace BPAClientControl.BPAView.Templates.BPATools
{
    public partial class DecisionTool : ResourceDictionary
    {
        public DecisionTool()
        {
            InitializeComponent();
        }
        
        /// <summary>
        /// Copies every edit straight into DecisionStep.DisplayName, but only when the box's
        /// DataContext is a ToolStepDecisionVM; other senders or contexts are ignored.
        /// </summary>
        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (sender is TextBox textbox)
            {
                if (textbox.DataContext is ToolStepDecisionVM vm)
                {
                    vm.DecisionStep.DisplayName = textbox.Text;
                }
            }
        }

        private IEnumerable<Lexem> GetLexems(FormatsCollection formats)
        {
            var answer = new List<Lexem>();
            //load in the embedded xml file
            var xDoc = XDocument.Load(GetResourceFileStream("VBScriptReference.xml", Assembly.GetExecutingAssembly().GetName().Name));
            //for each of the expressions to use in highlighting
            foreach (var format in formats)
            {
            // Matches Category elements whose name attribute equals the format name; elements
            // without that attribute are skipped rather than throwing.
            var lexems = xDoc.Descendants().Where(node =>
           node.Name == "Category" &&
           node.Attribute("name") != null &&
           node.Attribute("name").Value == (format.FormatName)
           );

            // LangItem entries anywhere under the matched categories, minus the literal "Function"
            // entry, become lexems.
            var tags = lexems.Descendants().Where(c => c.Name == "LangItem" && !IsSpecial(c.Value) );
            foreach (var tag in tags)
            {
                // Plain items become Operator lexems. Items ending in "()" become Keyword lexems
                // that open at the bare name and close at ")", so "Len()" gives StartText "Len"
                // and EndText ")".
                if (!tag.Value.EndsWith("()"))
                {
                    answer.Add(new Lexem{ StartText = tag.Value, LexemType = EditTokenType.Operator, IsMultiline = false, IsRegex = false, FormatName = format.FormatName });
                }
                else
                {
                    answer.Add(new Lexem { StartText = RemoveBraces(tag.Value), ContainsEndText = true, EndText = ")"
                        , LexemType = EditTokenType.Keyword, IsMultiline = false, IsRegex = false, FormatName = format.FormatName });
                }
            }
            }
            answer.AddRange(GetSpecial());
            return answer;
        }

        private static IEnumerable<Lexem> GetSpecial()
        {
            // A single quote starts a comment that runs to the line break. A double-quoted run is
            // tagged with the Comment token type but the "Literal" format. A regex marks
            // digit-only text as a number.
            yield return new Lexem(){
                StartText = @"'", EndText = @"\r\n", LexemType = EditTokenType.Comment,ContainsEndText = true, IsMultiline = false, FormatName = "Comment"
            };
            yield return new Lexem(){
                StartText = @"""", EndText = @"""", LexemType = EditTokenType.Comment, ContainsEndText = true, IsMultiline = false, FormatName = "Literal"
            };
            yield return new Lexem(){
                StartText = @"^[0-9]+$", IsRegex = true, LexemType = EditTokenType.Number,IsMultiline = false, FormatName = "Number"
            };
        }

        private static bool IsSpecial(string name)
        {
            return name == "Function";
        }

        /// <summary>
        /// Once the value is known to end in "()", TrimEnd strips every trailing '(' or ')'
        /// character, not just one pair.
        /// </summary>
        private static string RemoveBraces(string value)
        {
            if (!value.EndsWith("()"))
                return value;

            return value.TrimEnd(new []{'(',')'});

        }

        /// <summary>
        /// Opens a readable stream to a manifest resource
        /// </summary>
        /// <param name="filename">The filename portion of the manifest resource name</param>
        /// <param name="assemblyName">The containing assembly</param> 
        public Stream GetResourceFileStream(string filename, string assemblyName)
        {
            //Find the assembly
            Assembly assembly = Assembly.Load(assemblyName);
            //Load the manifest resource with the file
            return Assembly.Load(assemblyName).GetManifestResourceStream(FindResource(filename, assembly));
        }

        /// <summary>
        /// Returns the first manifest resource name that contains the filename as a substring;
        /// First throws InvalidOperationException when none matches.
        /// </summary>
        private string FindResource(string filename, Assembly assembly)
        {
            return assembly.GetManifestResourceNames().First(n => n.Contains(filename));
        }

        /// <summary>
        /// Expects a Button whose DataContext is a ToolStepDecisionStepPreview. With unsaved
        /// changes it asks yes or no: yes saves, then configures only if the save cleared
        /// HasChanged; no discards the changes, then configures. Without changes it configures at
        /// once.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            var button = sender as Button;
            var context = (button.DataContext as ToolStepDecisionStepPreview);
            if (context.HasChanged)
            {
                var SaveChangesCommand =
                    RelayCmdFactory.CreateYesNoCommand<ToolStepDecisionStepPreview>(
                        step =>
                        {
                            step.Save();
                            if (!step.HasChanged)
                            {
                                step.CmdConfigure.Execute(null);
                            }
                        },
                        step =>
                        {
                            step.DiscardChanges();
                            step.CmdConfigure.Execute(null);
                        }, x => true, context.ToolName,
                        step => "The '" + context.StepName + "' step has changed. Do you want to save changes?");
                SaveChangesCommand.Execute(context);
            }
            else
            {
                context.CmdConfigure.Execute(null);
            }
        }

        private void TextBox_PreviewDrop(object sender, DragEventArgs e)
        {
            var dataString = e.Data.GetData(typeof(string)) as string;
            // A dropped "{=Total}" is rewritten to "Total" before the box receives it:
            // Substring(2, 8 - 3) drops the two-character prefix and the closing brace.
            if (dataString != null && dataString.StartsWith("{=") && dataString.EndsWith("}"))
            {
                dataString = dataString.Substring(2, dataString.Length - 3);
                e.Data.SetData(typeof(string), dataString);
            }
        }
    }
}
