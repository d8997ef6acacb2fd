/*
 * Namespace URIs for XML Schema types and for the extension attributes written on elements.
 */
namespace FennoRen.ToolSchemaBuilder.XmlHelpers
{
    public static class XmlNamespaces
    {
        public const string XmlSchemaNS = "http://www.w3.org/2001/XMLSchema";

        public const string TcSchemaExtensionsNS = "http://www.schemavendor.example/ns/tcschemaextensions";
    }
}
