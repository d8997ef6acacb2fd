/*
 * Provides a StringWriter whose Encoding property can report an encoding the caller chooses. Text
 * still accumulates in memory, and the chosen encoding changes only what the property returns, not
 * how characters are stored.
 */
using System.IO;
using System.Text;

namespace Tool
{
  public class StringWriterWithEncoding : StringWriter
  {
    /// <summary>
    /// Stays null when a constructor without an Encoding parameter is used.
    /// </summary>
    private Encoding _encoding;

    public StringWriterWithEncoding() : base() { }
    public StringWriterWithEncoding(System.IFormatProvider formatProvider) : base(formatProvider) { }
    public StringWriterWithEncoding(System.Text.StringBuilder sb) : base(sb) { }
    public StringWriterWithEncoding(System.Text.StringBuilder sb, System.IFormatProvider formatProvider) : base(sb, formatProvider) { }

    /// <summary>
    /// Each encoding-taking constructor mirrors a base constructor and then stores the encoding.
    /// </summary>
    public StringWriterWithEncoding(System.Text.Encoding encoding) : base()
    {
      _encoding = encoding;
    }

    public StringWriterWithEncoding(System.IFormatProvider formatProvider,
      System.Text.Encoding encoding) : base(formatProvider)
    {
      _encoding = encoding;
    }

    public StringWriterWithEncoding(System.Text.StringBuilder sb,
      System.Text.Encoding encoding) : base(sb)
    {
      _encoding = encoding;
    }

    public StringWriterWithEncoding(System.Text.StringBuilder sb,
      System.IFormatProvider formatProvider,
      System.Text.Encoding encoding) : base(sb, formatProvider)
    {
      _encoding = encoding;
    }

    public override Encoding Encoding
    {
      get
      {
        // A null or unset encoding falls back to StringWriter's own Encoding, which is UTF-16.
        if (_encoding != null) return _encoding;
        return base.Encoding;
      }
    }
  }
}
