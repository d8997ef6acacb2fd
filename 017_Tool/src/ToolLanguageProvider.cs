using Allador.Utils;

namespace Tool
{
   /// <summary>
   /// The tool's one language provider for the current UI culture.
   /// </summary>
   internal static class ToolLanguageProvider
   {
      private static LanguageProvider _instance;

      public static LanguageProvider Instance
      {
         get
         {
            if( _instance == null )
            {
               _instance = new LanguageProvider();
            }
            return _instance;
         }
      }
   }
}
