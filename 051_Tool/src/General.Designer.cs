// General resources in their plainest working form: the strings come from General.resx, the
// icons are blank placeholder .ico files embedded from Resources/.
namespace Tool
{
    using System.Drawing;
    using System.Globalization;
    using System.Resources;

    internal class General
    {
        private static ResourceManager resourceMan;

        internal General()
        {
        }

        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("Tool.General", typeof(General).Assembly);
                }
                return resourceMan;
            }
        }

        internal static CultureInfo Culture { get; set; }

        private static Icon GetIcon(string name)
        {
            using (var stream = typeof(General).Assembly.GetManifestResourceStream("Tool.Resources." + name + ".ico"))
            {
                return stream == null ? null : new Icon(stream);
            }
        }

        internal static string VIconTool => ResourceManager.GetString("VIconTool", Culture);

        internal static string VIconCategory => ResourceManager.GetString("VIconCategory", Culture);

        internal static string HelpURL => ResourceManager.GetString("HelpURL", Culture);

        internal static Icon toolglobal16_32 => GetIcon("toolglobal16_32");

        internal static Icon toolglobal32_32 => GetIcon("toolglobal32_32");

        internal static Icon toolinstance16_32 => GetIcon("toolinstance16_32");

        internal static Icon toolinstance24_32 => GetIcon("toolinstance24_32");

        internal static Icon toolinstance32_32 => GetIcon("toolinstance32_32");

        internal static Icon toolinstance48_32 => GetIcon("toolinstance48_32");

        internal static Icon ConfigFormIcon => GetIcon("ConfigForm");

        internal static Icon TipLightBulb => GetIcon("TipLightBulb");
    }
}
