/*
 * Serialization binder that ignores its directory argument and returns null for every type name.
 */
using System;
using System.Runtime.Serialization;
using System.Windows.Forms;


namespace TCEventPlugIn
{
	/// <summary>
	/// Summary description for TCBinder.
	/// </summary>
	internal class TCBinder : SerializationBinder
	{

		public TCBinder(string tcTypesDir)
		{

			
		}

		public override Type BindToType(string assemblyName, string typeName)
		{
				return null;
		}
	}
}
