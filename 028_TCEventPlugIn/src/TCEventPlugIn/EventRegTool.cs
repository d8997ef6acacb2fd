using System;
using System.Windows.Forms;
using System.Reflection;

namespace TCEventPlugIn
{
	/// <summary>
	/// Summary description for EventRegTool.
	/// </summary>
	internal class EventRegTool
	{
		/// <summary>
		/// Get a single unique attribute of the given type from the given type.
		/// Throws an exception if the attribute occurs zero or >1 times
		/// </summary>
		public static T GetUniqueAttribute<T>(System.Reflection.ICustomAttributeProvider  t)
		{
			// Inherit is false, so only attributes declared directly on the provider are counted.
			object []typeAttrs = t.GetCustomAttributes(typeof(T), false);
			if (typeAttrs.Length != 1) 
				throw new Exception(string.Format("'{0}' was expected to have a "
				+ "single '{1}' attribute. Found: {2}", 
					t, typeof(T).AssemblyQualifiedName, typeAttrs.Length));

			// Exactly one element exists here, so this cast takes the single match.
			return (T)typeAttrs[0];
		}
	}
}
