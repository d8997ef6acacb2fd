/*
 * Contract for saving license values by name as strings or bytes, under an explicit path, or only
 * in memory, and reading them back.
 */
namespace LicensingDataExtractor
{
    public interface ILicenseStorage
    {
        void Save(string name, string value);

        void Save(string name, byte[] value);

        void Save(string path, string name, string value);

        void SaveInMemory(string name, string value);
        
        string GetValue(string name);
        
        byte[] GetByteValue(string name);
    }
}
