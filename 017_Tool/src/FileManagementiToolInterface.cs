/*
 * RuntimeEngine wraps another runtime engine and a file source: Run asks the source for its files
 * and hands each one to a caller-supplied delegate, while the logging, processing-start and
 * counter methods pass straight through to the wrapped engine. UploadDownloadParameters is a
 * serializable set of per-transfer settings: download and upload connection ids and names, the
 * source file name, and flags that each pair with a directory value to override server or download
 * folders or to delete or move the source file afterwards.
 */
using System;
using System.Windows.Forms;
using Allador.Utils;
using RALVANO.StrongTypes;
using RALVANO.StrongTypes.BpaApi;
using Tool.Runtime;
using Tool.Runtime.Interfaces;

namespace Tool
{
   public class RuntimeEngine : IRuntimeEngine
   {
      private IRuntimeEngine _engineImpl;
      private IRuntimeSource _source;

      public RuntimeEngine( IRuntimeEngine engineImpl, IRuntimeSource source )
      {
         _engineImpl = engineImpl;
         _source = source;
      }

      /// <summary>
      /// The delegate runs once per file, in the order GetFiles returns them. Nothing is caught
      /// here, so an exception thrown by the action ends the loop and skips the remaining files.
      /// </summary>
      public void Run( SourceFileAction action )
      {
         var sourceFiles = _source.GetFiles();
         foreach( var source in sourceFiles )
         {
            action( source );
         }
      }

      // IRuntimeEngine interface implementation
      public void LogWarning( int code, string message )
      {
         // Each interface member forwards to _engineImpl unchanged, so every log entry and count
         // is kept by the wrapped engine.
         _engineImpl.LogWarning( code, message );
      }

      public void StartProcessing( ISourceFile file, string targetName, string targetDir )
      {
         _engineImpl.StartProcessing( file, targetName, targetDir );
      }

      public void LogError( int code, string message )
      {
         _engineImpl.LogError( code, message );
      }

      public void IncrementSuccessCount()
      {
         _engineImpl.IncrementSuccessCount();
      }

      public void DecrementSuccessCount()
      {
         _engineImpl.DecrementSuccessCount();
      }

      public void IncrementWarningCount()
      {
         _engineImpl.IncrementWarningCount();
      }

      public void DecrementWarningCount()
      {
         _engineImpl.DecrementWarningCount();
      }

      public void IncrementFailureCount()
      {
         _engineImpl.IncrementFailureCount();
      }

      public void DecrementFailureCount()
      {
         _engineImpl.DecrementFailureCount();
      }
   }

   [Serializable()]
   public class UploadDownloadParameters
   {
      /// <summary>
      /// Starts as "/" rather than null, so the field has a value even when no override directory
      /// is ever assigned.
      /// </summary>
      public string OverriddenGlobalServerDirectory = "/";

      public string ConnectionId;
      public string ConnectionName;
      public string UploadConnectionId;
      public string UploadConnectionName;

      public string SourceFilename;

      public bool CreateDestinationFolderIfNotFound;
      public bool DeleteSourceFileOnCompletion;
      public bool MoveSourceFileOnCompletion;
      public string MoveSourceFileOnCompletionDirectory;
      public bool OverrideGlobalServerDirectorySetting;
      public bool OverrideSourceServerDirectorySetting;
      public string OverriddenSourceServerDirectory;
      public bool OverrideGlobalDownloadDirectorySetting;
      public string OverriddenGlobalDownloadDirectory;
      public bool OverwriteFileIfExists;

      /// <summary>
      /// Called on itemId, so a null itemId throws; a null ConnectionId or UploadConnectionId just
      /// compares unequal. The result is true if the id matches either the download or the upload
      /// connection.
      /// </summary>
      internal bool UsesConnection(string itemId)
      {
         return itemId.Equals(ConnectionId) ||
            itemId.Equals(UploadConnectionId);
      }
   }
}
