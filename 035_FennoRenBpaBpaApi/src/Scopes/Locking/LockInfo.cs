/*
 * Wraps a native lock record for display. IsLocked is fixed when the object is built. Originator,
 * SID usage, SID, machine and user are read from the stored native struct on each access, and the
 * SID comes from a fresh delegate call each time.
 */
using System.Linq;
using System.Text;

namespace FennoRen.Bpa.BpaApi.Scopes.Locking
{
    internal class LockInfo : ILockInfo
    {
        private readonly LOCKINFO_DOMAIN _nativeLockInfo;
        private readonly CreateSidMaxDelegate _sidMaxDelegate;

        public LockInfo(CreateSidMaxDelegate sidMaxDelegate, int nativebIsLocked, LOCKINFO_DOMAIN nativeLockInfo)
        {
            // Any nonzero native value counts as locked.
            IsLocked = nativebIsLocked != 0;
            _nativeLockInfo = nativeLockInfo;
            _sidMaxDelegate = sidMaxDelegate;
        }

        /// <inheritdoc />
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1")]
        public LockOriginator Originator => (LockOriginator)_nativeLockInfo.LockOriginator;

        /// <inheritdoc />
        public bool UseSid => _nativeLockInfo.bUseSID != 0;

        /// <inheritdoc />
        public ISidMax Sid => _sidMaxDelegate(_nativeLockInfo.Sid);

        /// <inheritdoc />
        public bool IsLocked { get; }

        /// <inheritdoc />
        public string Machine => ToString(_nativeLockInfo.szComputerName);

        /// <inheritdoc />
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
        public string User => ToString(_nativeLockInfo.szUsername);

        /// <inheritdoc />
        public override string ToString()
        {
            if (IsLocked)
            {
                var sidString = string.Empty;
                if (UseSid)
                    sidString = $"({Sid})";
                // Produces Locked by <user>(Originator=<value>) from <machine>, followed by (<sid
                // text>) only when UseSid is set.
                return $"Locked by {User}(Originator={Originator}) from {Machine}{sidString}";
            }
            return "Unlocked";
        }

        private string ToString(sbyte[] sbytes)
        {
            // Each sbyte is cast to byte and every zero byte is dropped, wherever it sits, before
            // decoding with Encoding.Default.
            var bytes = sbytes.Select(c => (byte)c).Where(c => c != 0).ToArray();
            return Encoding.Default.GetString(bytes);
        }
    }
}
