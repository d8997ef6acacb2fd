using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;

namespace Tool.Shared.Localization
{
    /// <summary>
    /// Looks up the tool's user interface strings by component and string id. Translations are
    /// read from "DttStrings.&lt;culture&gt;.xml" beside the assembly
    /// (&lt;Strings&gt;&lt;String Component="38" Id="2"&gt;text&lt;/String&gt;&lt;/Strings&gt;); an id with no
    /// translation gives the default text passed in.
    /// </summary>
    public static class DttLanguageProvider
    {
        private static Dictionary<string, string> _strings;
        private static readonly object _lock = new object();

        public static string GetString(uint componentId, uint stringId, string defaultValue)
        {
            string value;
            if (Strings.TryGetValue(componentId + ":" + stringId, out value) && !string.IsNullOrEmpty(value))
            {
                return value;
            }

            return defaultValue;
        }

        private static Dictionary<string, string> Strings
        {
            get
            {
                lock (_lock)
                {
                    if (_strings == null)
                    {
                        _strings = Load(CultureInfo.CurrentUICulture);
                    }

                    return _strings;
                }
            }
        }

        private static Dictionary<string, string> Load(CultureInfo culture)
        {
            var result = new Dictionary<string, string>();
            try
            {
                var folder = Path.GetDirectoryName(typeof(DttLanguageProvider).Assembly.Location);
                foreach (var name in new[] { culture.Name, culture.TwoLetterISOLanguageName })
                {
                    var file = Path.Combine(folder, "DttStrings." + name + ".xml");
                    if (!File.Exists(file))
                    {
                        continue;
                    }

                    var doc = new XmlDocument();
                    doc.Load(file);
                    foreach (XmlElement element in doc.SelectNodes("/Strings/String"))
                    {
                        result[element.GetAttribute("Component") + ":" + element.GetAttribute("Id")] = element.InnerText;
                    }

                    break;
                }
            }
            catch (Exception)
            {
                // No readable table: the default texts are used.
            }

            return result;
        }
    }
}
