namespace BPAClientServices
{
	using System.Security.Cryptography;

	/// <summary>
	/// Holds the symmetric key constant used by the encryption helpers.
	/// </summary>
	internal static class Encryption
	{
		/// <summary>
		/// Symmetric key
		/// </summary>
		public const string NewKey = @"<symmetric-key>";
	}
}
