using System;

namespace Allador.IntegrationTools.RBACConnector.Enums
{
    /// <summary>
    /// Enumerates options for what type of return values we can expect from the API if we have performed an edit operation
    /// </summary>
    [Flags]
    public enum ReturnMode
    {
        /// <summary>
        /// Names follows Ids with the value 2, so the two values are distinct bit flags and can be
        /// combined.
        /// </summary>
        Ids = 1,
        Names
    }
}

namespace Allador.IntegrationTools.RBACConnector.Helpers
{
    /// <summary>
    /// These mark which side of a step a schema describes.
    /// </summary>
    public enum SchemaType
    {
        InputSchema,
        OutputSchema
    }

    /// <summary>
    /// This selects which operation a schema conversion is prepared for.
    /// </summary>
    public enum ConversionMode
    {
        ForReadSchema,
        ForSearchSchema,
        ForCreateSchema,
        ForUpdateSchema,
        ForDeleteSchema,
        ForOutputSchema,
    }
}
