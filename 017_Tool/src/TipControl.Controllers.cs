using IO=System.IO;
using Allador.Utils;
using Tool.Runtime;

namespace Tool
{
	/// <summary>
	/// Base class for all controllers (controller = business logic for presentation layer)
	/// 
	/// </summary>
	internal class ControllerBase
	{
		static private LanguageProvider _languageProvider = null;
		static public LanguageProvider LanguageProvider 
		{
			get
			{
				if ( _languageProvider == null )
				{
					// Filled on first access and kept for the lifetime of the process.
					_languageProvider = ToolLanguageProvider.Instance;
				}
				return _languageProvider;
			}
		}
	}
}
