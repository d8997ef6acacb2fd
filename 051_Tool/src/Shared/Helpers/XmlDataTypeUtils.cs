using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Schema;

namespace Tool.Shared.Helpers
{
    /// <summary>
    /// Converts between the XSD built-in type names and XmlTypeCode. Codes without a simple type
    /// of their own (None, Item, AnyAtomicType, UntypedAtomic...) are written as string.
    /// </summary>
    public static class XmlDataTypeUtils
    {
        /// <summary>
        /// The types offered in the property grid.
        /// </summary>
        public static readonly XmlTypeCode[] SupportedTypes =
        {
            XmlTypeCode.String, XmlTypeCode.Boolean, XmlTypeCode.Int, XmlTypeCode.Integer, XmlTypeCode.Long,
            XmlTypeCode.Short, XmlTypeCode.Decimal, XmlTypeCode.Double, XmlTypeCode.Float, XmlTypeCode.Date,
            XmlTypeCode.DateTime, XmlTypeCode.Time, XmlTypeCode.Duration, XmlTypeCode.Base64Binary,
            XmlTypeCode.AnyUri
        };

        public static string XmlDataTypeToString(XmlTypeCode type)
        {
            var builtIn = type >= XmlTypeCode.String ? XmlSchemaType.GetBuiltInSimpleType(type) : null;
            return builtIn == null ? "string" : builtIn.QualifiedName.Name;
        }

        /// <summary>
        /// Takes a type name with or without a prefix ("xs:int", "int"); an empty or unknown name
        /// gives String.
        /// </summary>
        public static XmlTypeCode StringToXmlDataType(string type)
        {
            if (string.IsNullOrEmpty(type))
            {
                return XmlTypeCode.String;
            }

            var name = type.Substring(type.IndexOf(':') + 1);
            var builtIn = XmlSchemaType.GetBuiltInSimpleType(new System.Xml.XmlQualifiedName(name, "http://www.w3.org/2001/XMLSchema"));
            return builtIn == null ? XmlTypeCode.String : builtIn.TypeCode;
        }
    }

    /// <summary>
    /// Shows XmlTypeCode values by their XSD names and offers the supported types in a list.
    /// </summary>
    public class XmlDataTypeConverter : EnumConverter
    {
        public XmlDataTypeConverter()
            : base(typeof(XmlTypeCode))
        {
        }

        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context) => true;

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            return new StandardValuesCollection(XmlDataTypeUtils.SupportedTypes);
        }

        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is XmlTypeCode code)
            {
                return XmlDataTypeUtils.XmlDataTypeToString(code);
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            if (value is string text)
            {
                return XmlDataTypeUtils.StringToXmlDataType(text);
            }

            return base.ConvertFrom(context, culture, value);
        }
    }
}
