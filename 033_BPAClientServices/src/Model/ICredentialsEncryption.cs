namespace BPAClientServices.Model
{
	/// <summary>
	/// Command pattern for authentication service
	/// </summary>
	public interface ICredentialsEncryption
	{
		/// <summary>
		/// Produces three encrypted forms of the same password.
		/// </summary>
		void Encrypt(string password, out string pwd1, out string pwd2, out string pwd3D);
	}
}
