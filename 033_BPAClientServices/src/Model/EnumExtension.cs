/*
 * Extension method that turns an enum value into display text taken from the DescriptionAttribute
 * on its field.
 */
namespace BPAClientServices.Model
{
    using System;
    using System.ComponentModel;

    public static class EnumExtension
    {
        public static string Desc(this Enum source)
        {
            System.Reflection.FieldInfo fi = source.GetType().GetField(source.ToString());
            DescriptionAttribute[] attributes = (DescriptionAttribute[])fi.GetCustomAttributes(typeof(DescriptionAttribute), false);
            // Only the first attribute is used; an undecorated value falls back to its name.
            return attributes.Length == 0 ? source.ToString() : attributes[0].Description;
        }
    }
}
