/*
 * One name and string value, later written as an extension attribute.
 */
namespace FennoRen.ToolSchemaBuilder
{
    public class PropertyAttribute
    {
        public string AttributeName { get; set; }

        public string AttributeValue { get; set; }
    }
}
