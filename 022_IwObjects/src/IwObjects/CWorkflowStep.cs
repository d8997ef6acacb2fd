/*
 * Defines a plain step record with a comma-joined display form, plus exception types that carry
 * nothing beyond their type.
 */
using System;

namespace IwObjects
{
	public class WorkflowStep
	{
		public string StepName;
		public string TaskName;
		public string StepEntryID;
		public string TaskEntryID;
		public string AgentID;
		public string[] FieldNames;
		public string[] FieldValues;

		public string ShowAsString()
		{
			// Joins the fields without escaping, e.g. "A", "B", "C" gives "A,B,C"; null fields
			// become empty text.
			return(String.Format("{0},{1},{2}", StepName, TaskName, StepEntryID)); 
		}

	}

	public class WrongUsernameException : Exception
	{ }

    public class WrongPasswordException : Exception
	{ }

    public class WrongDomainException : Exception
	{ }

    public class NotPermittedException : Exception
	{ }

    public class NotLicensedException : Exception
	{ }

	public class InvalidStepIdException : Exception
	{ }

    public class StepNotFoundException : Exception
	{ }

    public class InvalidOwnerIdException : Exception
	{ }

    public class OwnerNotFoundException : Exception
	{ }

    public class InvalidJobIdException : Exception
	{ }

    public class JobNotFoundException : Exception
	{ }

}
