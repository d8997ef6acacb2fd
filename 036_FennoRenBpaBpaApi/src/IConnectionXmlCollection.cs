/*
 * A set of connection XML documents that can be attached, imported, or exported with a password,
 * as a file or as a string. Methods that return the collection allow chained calls; Export instead
 * returns the content as text.
 */
using System.Collections.Generic;
using System.Xml.Linq;

namespace FennoRen.Bpa.BpaApi
{
    public interface IConnectionXmlCollection : IEnumerable<XDocument>
    {
        IConnectionXmlCollection Attach(IEnumerable<XDocument> xConnectionEnvelopes);
        IConnectionXmlCollection ExportToFile(string password, string path);
        IConnectionXmlCollection ImportFromFile(string password, string path);
        IConnectionXmlCollection Import(string password, string allContent);
        string Export(string password);
        string ToString();
    }
}
