using System;
using System.Collections.Generic;
using System.Xml;

namespace Dtl.Shared.DataObjects
{
    /// <summary>
    /// One mapping of a transformation: the value or repeating item at Source is written to
    /// Destination. Paths are element names from the root ("/Orders/Order/Id", attributes as
    /// "@name"); a Source of "$Name" takes the value of the transformation parameter Name.
    /// </summary>
    public class Mapping
    {
        public Mapping(string source, string destination)
        {
            Source = source;
            Destination = destination;
        }

        public string Source { get; set; }

        public string Destination { get; set; }

        public bool IsParameterSource => Source != null && Source.StartsWith("$");
    }

    /// <summary>
    /// A named value of the transformation that the host can read and set as a step property
    /// (external constants, prompt variables); the value may hold markers that the host's
    /// namespace resolver expands.
    /// </summary>
    public class TransformationParameter
    {
        public TransformationParameter(string name, string value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; set; }

        public string Value { get; set; }
    }

    /// <summary>
    /// A transformation: its mappings (kept in the destination document order), its parameters
    /// and the VBScript it exposes to the task's script. Stored as XML in the DtlConfig field.
    /// </summary>
    public class Transformation
    {
        public List<Mapping> Mappings { get; } = new List<Mapping>();

        public List<TransformationParameter> Parameters { get; } = new List<TransformationParameter>();

        public string Script { get; set; } = string.Empty;

        public string ToXml()
        {
            var doc = new XmlDocument();
            var root = (XmlElement)doc.AppendChild(doc.CreateElement("Transformation"));

            var parameters = (XmlElement)root.AppendChild(doc.CreateElement("Parameters"));
            foreach (var parameter in Parameters)
            {
                var element = (XmlElement)parameters.AppendChild(doc.CreateElement("Parameter"));
                element.SetAttribute("Name", parameter.Name);
                element.InnerText = parameter.Value ?? string.Empty;
            }

            var mappings = (XmlElement)root.AppendChild(doc.CreateElement("Mappings"));
            foreach (var mapping in Mappings)
            {
                var element = (XmlElement)mappings.AppendChild(doc.CreateElement("Mapping"));
                element.SetAttribute("Source", mapping.Source);
                element.SetAttribute("Destination", mapping.Destination);
            }

            root.AppendChild(doc.CreateElement("Script")).InnerText = Script ?? string.Empty;
            return doc.OuterXml;
        }

        /// <summary>
        /// Reads the XML form; empty text gives an empty transformation.
        /// </summary>
        public static Transformation FromXml(string xml)
        {
            var transformation = new Transformation();
            if (string.IsNullOrEmpty(xml))
            {
                return transformation;
            }

            var doc = new XmlDocument();
            doc.LoadXml(xml);
            if (doc.DocumentElement == null || doc.DocumentElement.Name != "Transformation")
            {
                throw new FormatException("The text is not a transformation.");
            }

            foreach (XmlElement element in doc.DocumentElement.SelectNodes("Parameters/Parameter"))
            {
                transformation.Parameters.Add(new TransformationParameter(element.GetAttribute("Name"), element.InnerText));
            }

            foreach (XmlElement element in doc.DocumentElement.SelectNodes("Mappings/Mapping"))
            {
                transformation.Mappings.Add(new Mapping(element.GetAttribute("Source"), element.GetAttribute("Destination")));
            }

            transformation.Script = doc.DocumentElement.SelectSingleNode("Script")?.InnerText ?? string.Empty;
            return transformation;
        }
    }
}
