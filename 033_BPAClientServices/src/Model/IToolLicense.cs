/*
 * Read-only license view: whether it exists, a nullable expiry date, the key and info text.
 */
using System;

namespace BPAClientServices.Model
{
    public interface IToolLicense
    {
        bool Exists { get; }

        DateTime? ExpiryDate { get; }

        string Key { get; }

        string LicenseInfo { get; }
    }
}
