/*
 * Holds a user's name and ID with a comma-joined text form.
 */
using System;

namespace IwObjects
{
	public class User
	{
		public string	Name;
		public string	UserID;

		public string ShowAsString()
		{
			return(String.Format("{0},{1}", Name, UserID));
		}
	}
} // namespace IwObjects
