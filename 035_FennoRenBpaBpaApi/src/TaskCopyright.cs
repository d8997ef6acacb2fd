using System.Security;

namespace FennoRen.Bpa.BpaApi
{
	internal class TaskCopyright : ITaskCopyright
	{
		private readonly System.Func<string> _getCopyright;
		private readonly System.Action<string> _setCopyright;

		private readonly System.Func<string> _getPassword;
		private readonly System.Action<string> _setPassword;

		public TaskCopyright(
			System.Func<string> getCopyright,
			System.Action<string> setCopyright,
			System.Func<string> getPassword,
			System.Action<string> setPassword)
		{
			_getCopyright = getCopyright;
			_setCopyright = setCopyright;
			_getPassword = getPassword;
			_setPassword = setPassword;
		}


		/// <summary>
		/// Because this overload takes no password, it cannot read the text while a password is
		/// set; in that case text is null and the result is false.
		/// </summary>
		public bool TryGetText(out string text)
		{
			if (IsAccessPasswordRequired())
			{
				text = null;
				return false;
			}
			else
			{
				text = _getCopyright();
				return true;
			}

		}

		public string GetText() => _getCopyright() ?? "";

		public bool TrySetText(string newText)
		{
			if (IsAccessPasswordRequired())
				return false; 

			_setCopyright(newText);
			return true;
		}

		public bool TrySetText(string newText, string password)
		{
			if (!IsPasswordValid(password))
				return false;

			_setCopyright(newText);
			return true;
		}

		public void SetText(string newText)
		{
			if (!TrySetText(newText))
				throw new SecurityException("Password required");
		}

		public void SetText(string newText, string password)
		{
			if (!TrySetText(newText, password))
				throw new SecurityException("Invalid password");
		}

		/// <summary>
		/// Clearing the password stores null, which makes IsAccessPasswordRequired false again.
		/// </summary>
		public void RemoveAccessPassword(string passowrd)
		{
			RaiseIfPasswordInvalid(passowrd);
			_setPassword(null);
		}

		public bool TryRemoveAccessPassword(string password)
		{
			if (!IsPasswordValid(password))
				return false;

			_setPassword(null);
			return true;
		}

		public bool IsAccessPasswordRequired()
		{
			var password = _getPassword();
			return password is object;
		}

		public void SetAccessPassword(string newPassword)
		{
			// Sets a password only when none is set yet; changing an existing password needs the
			// overload that takes the current one.
			RaiseIfPasswordRequired();
			_setPassword(newPassword);
		}

		public void SetAccessPassword(string password, string newPassword)
		{
			RaiseIfPasswordInvalid(password);
			_setPassword(newPassword);
		}

		public bool TrySetAccessPassword(string newPassword)
		{
			if (IsAccessPasswordRequired())
				return false;

			_setPassword(newPassword);
			return true;
		}

		public bool TrySetAccessPassword(string password, string newPassword)
		{
			if (!IsPasswordValid(password))
				return false;

			_setPassword(newPassword);
			return true;
		}

		private bool IsPasswordValid(string password)
		{
			// With no password set, any value is accepted, null included; otherwise the string
			// equality operator, which compares ordinally, must match exactly.
			var accessPassword = _getPassword();
			if (accessPassword == null)
				return true;

			if (accessPassword != password)
				return false;

			return true;
		}

		private void RaiseIfPasswordInvalid(string password)
		{
			if (!IsPasswordValid(password))
				throw new SecurityException("Invalid password");
		}

		private void RaiseIfPasswordRequired()
		{
			if (IsAccessPasswordRequired())
				throw new SecurityException("Invalid password");
		}
	}
}
