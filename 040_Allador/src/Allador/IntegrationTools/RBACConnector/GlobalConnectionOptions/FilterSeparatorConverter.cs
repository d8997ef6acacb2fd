/*
 * Enum converter that shows each member by its Description attribute text, falling back to the
 * member name, and parses either form back. The enum type passed to the constructor is kept so
 * both directions can reflect over its fields.
 */
using System.ComponentModel;
using Allador.IntegrationTools.RBACConnector.Enums;
using System;

namespace Allador.IntegrationTools.RBACConnector.GlobalConnectionOptions
{
    class FilterSeparatorConverter : EnumConverter
    {
        private Type _enumType;

        public FilterSeparatorConverter(Type type) : base(type)
        {
            _enumType = type;
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destType)
        {
            return destType == typeof(string);
        }

        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destType)
        {
            // The value must be a defined member: Enum.GetName returns null otherwise, and
            // GetField then throws.
            System.Reflection.FieldInfo fi = _enumType.GetField(Enum.GetName(_enumType, value));
            DescriptionAttribute dna = (DescriptionAttribute)Attribute.GetCustomAttribute(fi, typeof(DescriptionAttribute));

            if (dna != null)
                return dna.Description;
            else
                return value.ToString();
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type srcType)
        {
            return srcType == typeof(string);
        }

        /// <summary>
        /// Checks descriptions first, then treats the text as a member name via Enum.Parse.
        /// Enum.Parse is case-sensitive and throws ArgumentException if nothing matches. A
        /// non-string value fails the cast.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            foreach (System.Reflection.FieldInfo fi in _enumType.GetFields())
            {
                DescriptionAttribute dna = (DescriptionAttribute)Attribute.GetCustomAttribute(fi, typeof(DescriptionAttribute));

                if ((dna != null) && ((string)value == dna.Description))
                    return Enum.Parse(_enumType, fi.Name);
            }

            return Enum.Parse(_enumType, (string)value);
        }

    }
}
