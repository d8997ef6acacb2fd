using System.Collections.Generic;

namespace Tool.Runtime.Interfaces
{
   /// <summary>
   /// A file the tool's loop works on.
   /// </summary>
   public interface ISourceFile
   {
      string Directory { get; }

      string FileName { get; }

      string FullPath { get; }

      long Size { get; }
   }

   /// <summary>
   /// Supplies the files of one run, in the order they are processed.
   /// </summary>
   public interface IRuntimeSource
   {
      IEnumerable<ISourceFile> GetFiles();
   }

   /// <summary>
   /// The engine that logs and counts what the file loop does.
   /// </summary>
   public interface IRuntimeEngine
   {
      void LogWarning( int code, string message );

      void LogError( int code, string message );

      void StartProcessing( ISourceFile file, string targetName, string targetDir );

      void IncrementSuccessCount();

      void DecrementSuccessCount();

      void IncrementWarningCount();

      void DecrementWarningCount();

      void IncrementFailureCount();

      void DecrementFailureCount();
   }

   public delegate void SourceFileAction( ISourceFile file );
}
