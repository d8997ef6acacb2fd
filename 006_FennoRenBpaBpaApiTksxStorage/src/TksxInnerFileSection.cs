/*
 * Defines encoding new inner file content, given as bytes or a stream, into a stream. It also
 * defines decoding inner file content either from its file element or from already encoded bytes.
 * Instances are built from a function that yields the raw file.
 */
using System;
using System.IO;
using System.Xml.Linq;

namespace FennoRen.Bpa.BpaApi.TksxStorage
{
    internal delegate ITksxInnerFileContent TksxInnerFileContentFactory(Func<IRawTksxFile> getRawTksxFile);

    internal interface ITksxInnerFileContent
    {
        Stream EncodeFileContent(byte[] newFileContent);

        Stream EncodeFileContent(Stream newFileContent);

        Stream GetDecodedInnerFileContent(XElement fileElement);

        Stream DecodeInnerFileContent(byte[] encodedData);
    }
}
