/*
 * Turns the components XML file into InstallationComponent objects in document order, reading only
 * the direct Component children of the root.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using TaskCentre_Installer_Console.InstallationInfo;

namespace TaskCentre_Installer_Console
{
    /// <summary>
    /// Reads InstallationComponents.xml: one Component element per console tile. A missing file
    /// throws FileNotFoundException; an element without Id or PackageId is malformed.
    /// </summary>
    public class XmlComponentReader
    {
        private readonly string _path;

        public XmlComponentReader(string path)
        {
            _path = path;
        }

        public List<InstallationComponent> Read()
        {
            // Checked up front, so a missing file surfaces as a FileNotFoundException naming the
            // path.
            if (!File.Exists(_path))
                throw new FileNotFoundException("Components file not found", _path);

            var root = XDocument.Load(_path).Root;
            // ToList reads every element at once, so one malformed element fails the whole read.
            return root.Elements("Component").Select(ReadComponent).ToList();
        }

        private static InstallationComponent ReadComponent(XElement e)
        {
            var id = (string)e.Attribute("Id");
            var packageId = (string)e.Attribute("PackageId");
            if (string.IsNullOrEmpty(id) || string.IsNullOrEmpty(packageId))
                throw new FormatException("Component without Id or PackageId: " + e);

            return new InstallationComponent
            {
                ComponentId = id,
                PackageId = packageId,
                Name = (string)e.Attribute("Name") ?? id,
                AlternateName = (string)e.Attribute("AlternateName"),
                HelpUrl = (string)e.Attribute("HelpUrl"),
                IsServerOnly = Flag(e, "IsServerOnly"),
                IsPluralName = Flag(e, "IsPluralName"),
                IsAgent = Flag(e, "IsAgent"),
                ServerStartedOnInstall = Flag(e, "ServerStartedOnInstall"),
                ServerStartedOnUnInstall = Flag(e, "ServerStartedOnUnInstall")
            };
        }

        private static bool Flag(XElement e, string name)
        {
            var value = (string)e.Attribute(name);
            // A missing flag is false. A present one must be text that bool.Parse accepts, such as
            // "true" or "False"; "1" or "yes" throws FormatException.
            return value != null && bool.Parse(value);
        }
    }
}
