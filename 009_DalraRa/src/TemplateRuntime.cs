/*
 * Renders a template to HTML and post-processes its images. The constructor takes the tool's
 * prebuilt assembly, or compiles the tool's HTML when there is none, loads it and wraps it in a
 * CompiledTemplate. Run renders into a temporary stream, HTML-encoding expressions but writing
 * literals as given. It then re-reads that output, passes each image source through a
 * ResourceProcessor built from the embedded resources and FileResolver, and writes the rewritten
 * HTML to the output stream.
 */
using System;
using System.IO;
using System.Web;

using DrasaFen;
using MelvitoData;
using MinoFen;
using LandeTor;
using Microsoft.AspNetCore.Html;


namespace DalraRa
{
    public class AttachmentData
    {
        public readonly string Name;
        public readonly Stream Data;
        public readonly string MimeContentType;

        public AttachmentData(string name, Stream data, string type)
        {
            this.Name = name;
            this.Data = data;
            this.MimeContentType = type;
        }
    }

    public class TemplateRuntime
    {
        private readonly TemplateDataModel data;
        private readonly CompiledTemplate compiled;
        private readonly RuntimeModel runtime;

        /// <summary>
        /// Passed to the resource processor; set it before Run for it to take effect.
        /// </summary>
        public Func<string, Stream> FileResolver;

        public TemplateRuntime(RuntimeModel runtime, DataModel data)
        {
            this.runtime = runtime;
            this.data = new TemplateDataModel(data);

            var lib = runtime.Model.Tool.Assembly;
            if(lib == null)
                lib = TemplateCompiler.Compile(runtime.Model.Tool.Html);

            var assembly = System.Reflection.Assembly.Load(lib);

            this.compiled = new CompiledTemplate(assembly);
        }

        public void Run(Stream output, Action<AttachmentData> onAttachment)
        {
            using(var tmp = FileUtils.CreateTemp()) {
                // Not disposed: disposing the writer would also close tmp before it is read back.
                var sw = new StreamWriter(tmp);

                var options = new TemplateRunOptions() {
                    Write = s => {
                        if(s == null) return;
                        // HtmlString content is written raw; anything else is encoded, so the
                        // string "<b>" is written as &lt;b&gt;.
                        if(s is Microsoft.AspNetCore.Html.HtmlString hs) {
                            sw.Write(hs.Value);
                        } else
                            HttpUtility.HtmlEncode(s.ToString(), sw);
                    },
                    WriteLiteral = s => {
                        if(s == null) return;
                        sw.Write(s);
                    }
                };

                this.compiled.Run(options, this.data);
                // Without the flush, buffered text would be missing when tmp is rewound and
                // parsed.
                sw.Flush();

                tmp.Position = 0;

                var proc = HtmlProcessor.FromStream(tmp, true);

                var resources = new ResourceProcessor(new ResourceProcessorOptions() {
                    Embedded = this.runtime.Model.Tool.Resources,
                    FileResolver = this.FileResolver,
                    OnAttachment = (data, name, mime)
                        =>  {
                                try {
                                    var args = new AttachmentData(name, data, mime);
                                    onAttachment?.Invoke(args);
                                } catch {
                                    data.Dispose();
                                }
                            }
                });

                proc.ProcessImages(image => {
                    try {
                        var resource = resources.Process(image.Source);
                        image.Handled = resource.Handled;
                        image.Source = resource.Name;
                    } catch(Exception e) {
                        System.Diagnostics.Trace.TraceError($"failed to process image - source: {image.Source}, exception: {e}");
                    }
                });

                proc.Write(output);
            }
        }
    }
}
