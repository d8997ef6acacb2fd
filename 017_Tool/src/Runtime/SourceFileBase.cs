using System.IO;
using Tool.Runtime.Interfaces;

namespace Tool.Runtime
{
   /// <summary>
   /// A source file named by its directory and file name; the kind of store decides its Size.
   /// </summary>
   public abstract class SourceFileBase : ISourceFile
   {
      protected SourceFileBase( string directory, string filename )
      {
         Directory = directory;
         FileName = filename;
      }

      public string Directory { get; }

      public string FileName { get; }

      public string FullPath => Path.Combine( Directory, FileName );

      public abstract long Size { get; }
   }
}
