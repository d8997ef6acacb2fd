/*
 * Encrypts a password with a COM crypt object, run synchronously through the COM thread runner.
 * Null input returns null without touching COM.
 */
using System;
using System.Runtime.InteropServices;
using FennoRen.Bpa.BpaApi.CoreInfrastructure.Threaded;
using ORBCRUTLLib;

namespace FennoRen.Bpa.BpaApi
{
	internal class PasswordEncrypter : IPasswordEncryptor
	{
		private readonly Action<Action> _runComThread;

		public PasswordEncrypter(ComThreadRunner comThreadRunner)
		{
			_runComThread = comThreadRunner.RunSync;
		}

		public string EncryptPassword(string pwd)
		{
			if (pwd == null) return null;
			string res = "";
			// The delegate stores its result in res. The COM object is released in finally even if
			// encryption throws, and the temporary BSTR is zeroed before it is freed.
			_runComThread(() =>
			{
				var workUpCrypt = new DataCrypt3();
				try
				{
					IntPtr encryptPtr = Marshal.StringToBSTR(pwd);
					string str;
					try
					{
						str = Marshal.PtrToStringAuto(encryptPtr);
					}
					finally
					{
						Marshal.ZeroFreeBSTR(encryptPtr);
					}

					workUpCrypt.EncryptString3DES("PLACEHOLDER_ENCRYPTION_KEY", str, out string ret);
					res = ret;
				}
				finally
				{
					Marshal.ReleaseComObject(workUpCrypt);
				}
			});
			return res;
		}
	}
}
