using System.IO;
using System.Text;

namespace Tool.Shared.Classes
{
    /// <summary>
    /// Holds a possibly large piece of text (a transformation or a schema) that is filled from a
    /// reader in chunks.
    /// </summary>
    public class LargeString
    {
        public string Value { get; set; } = string.Empty;

        public void CopyFrom(TextReader reader)
        {
            var builder = new StringBuilder();
            var buffer = new char[8192];
            int read;
            while ((read = reader.Read(buffer, 0, buffer.Length)) > 0)
            {
                builder.Append(buffer, 0, read);
            }

            Value = builder.ToString();
        }

        public override string ToString()
        {
            return Value;
        }
    }
}
