/*
 * Compiles a Razor template string into a .NET assembly written to the caller's stream. An
 * in-memory project file system exposes the template as a single item, main.cshtml. The Razor
 * engine turns it into C# whose class derives from Template and sits in TemplateNamespace. Roslyn
 * compiles that code against the core library, the Razor runtime and this assembly, and emits a
 * DLL. CompiledTemplate loads such an assembly by finding the class through the names held in
 * Names.
 */
using Microsoft.AspNetCore.Razor.Hosting;
using Microsoft.AspNetCore.Razor.Language;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace LandeTor
{
    /// <summary>
    /// Shared by the compiler and the loader: the namespace set on the generated code must match
    /// the one CompiledTemplate searches. Both class names come from Template, so renaming it keeps
    /// both sides in step.
    /// </summary>
    internal class Names
    {
        public const string TemplateNamespace = "MelvitoTemplateInstance";
        public const string TemplateAssemblyName = "MelvitoTemplateInstance.dll";

        public static readonly string TemplateClassName = typeof(Template).Name;
        public static readonly string TemplateClassFullName = typeof(Template).FullName;
    }

    public class TemplateCompileOptions
    {
        public string Template;
        public Stream Output;
    }

    public class RazorCompiler
    {
        /// <summary>
        /// This is the template's key in the virtual file system; Compile registers the template
        /// and fetches it under the same name, and GetItem throws for any other key.
        /// </summary>
        private const string MainName = "main.cshtml";

        public void Compile(TemplateCompileOptions options)
        {
            var projectFileSystem = new RazorProjectVirtualFileSystem(new Dictionary<string, string>
            {
                { MainName, options.Template }
            });

            var engine = RazorProjectEngine.Create(RazorConfiguration.Default, projectFileSystem, builder =>
            {
                // The generated class inherits Template, so its calls to WriteLiteral, Write and
                // the attribute helpers bind to that class.
                builder.SetBaseType(Names.TemplateClassFullName);
                builder.SetNamespace(Names.TemplateNamespace);
            });

            var projectItem = projectFileSystem.GetItem(MainName, null);

            // Runs the Razor pipeline on main.cshtml; the resulting C# document holds the
            // generated class as source text.
            var codeDocument = engine.Process(projectItem);
            var csharpDocument = codeDocument.GetCSharpDocument();

            var syntaxTree = CSharpSyntaxTree.ParseText(csharpDocument.GeneratedCode);

            // The executing assembly is referenced so the generated code can resolve the Template
            // base type; Microsoft.CSharp is needed because Model is dynamic, and netstandard and
            // System.Core are looked up next to the runtime's core library (netstandard in its
            // Facades folder under Mono).
            var references = new[]
            {
                MetadataReference.CreateFromFile(typeof(object).Assembly.Location),
                MetadataReference.CreateFromFile(typeof(RazorCompiledItemAttribute).Assembly.Location),
                MetadataReference.CreateFromFile(System.Reflection.Assembly.GetExecutingAssembly().Location),
                MetadataReference.CreateFromFile(Path.Combine(Path.GetDirectoryName(typeof(object).Assembly.Location), "Microsoft.CSharp.dll")),
                MetadataReference.CreateFromFile(Path.Combine(Path.GetDirectoryName(typeof(object).Assembly.Location), "System.Core.dll")),
                MetadataReference.CreateFromFile(FrameworkFile("netstandard.dll"))
            };

            var compilation = CSharpCompilation.Create(Names.TemplateAssemblyName)
                .WithOptions(new CSharpCompilationOptions(OutputKind.DynamicallyLinkedLibrary))
                .AddReferences(references)
                .AddSyntaxTrees(syntaxTree);

            // The assembly is written into options.Output, whose position and lifetime stay with
            // the caller.
            var result = compilation.Emit(options.Output);

            if (!result.Success)
            {
                // All diagnostics, warnings included, are joined with commas into the message.
                throw new Exception($"Failed to compile template: {string.Join(", ", result.Diagnostics)}");
            }
        }

        /// <summary>
        /// A framework assembly beside the core library, or in its Facades folder where Mono keeps
        /// netstandard.dll.
        /// </summary>
        private static string FrameworkFile(string name)
        {
            var dir = Path.GetDirectoryName(typeof(object).Assembly.Location);
            var path = Path.Combine(dir, name);
            // For example, if dir/netstandard.dll is missing, dir/Facades/netstandard.dll is
            // returned without checking that it exists.
            return File.Exists(path) ? path : Path.Combine(dir, "Facades", name);
        }

        /// <summary>
        /// Serves fixed in-memory items keyed by path rather than reading from disk; each item
        /// reports that it exists, with empty base and physical paths.
        /// </summary>
        private class RazorProjectVirtualFileSystem : RazorProjectFileSystem
        {
            private readonly Dictionary<string, Item> items;

            public RazorProjectVirtualFileSystem(Dictionary<string, string> items)
            {
                this.items = items.ToDictionary(e => e.Key, e => new Item
                {
                    BasePathValue = "",
                    FilePathValue = e.Key,
                    PhysicalPathValue = "",
                    ExistsValue = true,
                    Value = e.Value
                });
            }

            /// <summary>
            /// Every item is returned, whatever base path is asked for.
            /// </summary>
            public override IEnumerable<RazorProjectItem> EnumerateItems(string basePath) => items.Values;

            [Obsolete]
            public override RazorProjectItem GetItem(string path) => items[path];

            /// <summary>
            /// The file kind is ignored, and an unknown path throws KeyNotFoundException.
            /// </summary>
            public override RazorProjectItem GetItem(string path, string fileKind) => items[path];

            public class Item : RazorProjectItem
            {
                public string BasePathValue;
                public string FilePathValue;
                public string PhysicalPathValue;
                public bool ExistsValue;
                public string Value;
                public override string BasePath => BasePathValue;
                public override string FilePath => FilePathValue;
                public override string PhysicalPath => PhysicalPathValue;
                public override bool Exists => ExistsValue;

                /// <summary>
                /// Each call returns a new stream holding Value as UTF-8 (StreamWriter's default),
                /// rewound to position zero. The writer is left undisposed so the stream stays open
                /// for the reader.
                /// </summary>
                public override Stream Read()
                {
                    var stream = new MemoryStream();
                    var writer = new StreamWriter(stream);
                    writer.Write(Value);
                    writer.Flush();
                    stream.Position = 0;
                    return stream;
                }
            }
        }
    }
}
