using System;

namespace LicensingDataExtractor
{
    /// <summary>
    /// Thrown when the licensing response marks the product key as blocked.
    /// </summary>
    public class ProductKeyBlockedException : Exception
    {
        public ProductKeyBlockedException() : base("The product key is blocked")
        {
        }
    }
}
