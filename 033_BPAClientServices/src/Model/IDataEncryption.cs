/*
 * Keyed string encryption contract: an Encrypt3DES and Decrypt3DES pair and an EncryptHex method.
 */
namespace BPAClientServices.Model
{
	public interface IDataEncryption
	{
		string Encrypt3DES(string input, string key);

		string Decrypt3DES(string input, string key);

		string EncryptHex(string input, string key);
	}
}
