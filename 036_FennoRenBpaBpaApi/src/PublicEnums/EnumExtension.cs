/*
 * Returns an enum value's DescriptionAttribute text, or its name when the field has no such
 * attribute.
 */
using System;
using System.ComponentModel;
using System.Reflection;

namespace FennoRen.Bpa.BpaApi.PublicEnums
{
    public static class EnumExtension
    {
        public static string Desc(this Enum source)
        {
            // The field is looked up by the name ToString returns, so source must be one defined
            // member.
            FieldInfo fi = source.GetType().GetField(source.ToString());
            DescriptionAttribute[] attributes = (DescriptionAttribute[])fi.GetCustomAttributes(typeof(DescriptionAttribute), false);
            return (attributes.Length == 0 ? source.ToString() : attributes[0].Description);
        }
    }
}
