using System;
using System.Collections.Generic;
using System.Linq;
using BPAClientServices.ViewModelBase.Services;
using FennoRen.Bpa.BpaApi;

namespace BPAClientServices.Model
{
    /// <summary>
    /// The licence key of one tool as installed on the server; a missing key shows as not
    /// existing with no expiry.
    /// </summary>
    public class ToolLicense : IToolLicense
    {
        public static readonly IToolLicense Missing = new ToolLicense(() => null);

        private readonly Func<ILicenseKey> _getLicenseKey;

        public ToolLicense(Func<ILicenseKey> getLicenseKey)
        {
            _getLicenseKey = getLicenseKey;
        }

        private ILicenseKey Key_ => _getLicenseKey();

        public bool Exists => Key_ != null;

        public DateTime? ExpiryDate => Key_?.Expire;

        public string Key => Key_?.Key;

        public string LicenseInfo => Key_?.License;
    }

    /// <summary>
    /// The licence keys installed on the server, read again on <see cref="Refresh"/>.
    /// </summary>
    public class ToolLicenses : IToolLicenses
    {
        private readonly IBpaSession _session;
        private readonly ToolLicenseFactory _factory;
        private IList<ILicenseKey> _keys;

        public ToolLicenses(IBpaSession session, ToolLicenseFactory factory)
        {
            _session = session;
            _factory = factory;
        }

        public void Refresh()
        {
            _keys = _session.LicenseKeys.GetInstalledLicenseKeys().ToList();
        }

        public IToolLicense Get(uint keyType)
        {
            return _factory(() =>
            {
                if (_keys == null)
                    Refresh();
                return _keys.FirstOrDefault(k => k.KeyType == keyType);
            });
        }
    }
}
