/*
 * Immutable holder pairing a class ID Guid with a program ID string and a description, all fixed
 * at construction.
 */
using System;

namespace BPAClientServices.Model
{
	public class ScriptObject
	{
		public ScriptObject(Guid clsid, string progId, string description)
		{
			Clsid = clsid;
			ProgId = progId;
			Description = description;
		}

		public Guid Clsid { get; }
		public string ProgId { get; }
		public string Description { get; }
	}
}
