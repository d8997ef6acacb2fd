/*
 * Reads, sets and releases locks on configuration-store entries through a COM store, converting
 * each entry id to its interop form first. Locking records the machine name and the current user
 * in a LOCKINFO structure, marshals it into unmanaged memory and passes it when opening the entry.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using FennoRen.Bpa.BpaApi.CoreInfrastructure;
using IWTYPESLib;

namespace FennoRen.Bpa.BpaApi.Scopes.Locking
{
    internal class EntryLocks : IEntryLocks
    {
        private readonly IInProcessComConfigStoreProvider _configStore;
        private readonly IEntryIdFactory _entryIdFactory;
        private readonly LockInfoFactory _lockInfoFactory;
        private readonly ICurrentUserProvider _currentUserProvider;

        public EntryLocks(IInProcessComConfigStoreProvider configStore,
            IEntryIdFactory entryIdFactory, LockInfoFactory lockInfoFactory, ICurrentUserProvider currentUserProvider)
        {
            _configStore = configStore;
            _entryIdFactory = entryIdFactory;
            _lockInfoFactory = lockInfoFactory;
            _currentUserProvider = currentUserProvider;
        }

        public ILockInfo GetLockInfo(IEntryId entryId)
        {
            var convertedId = _entryIdFactory.CreateTcIwEntryId(entryId).ToInterop();
            int lockState;
            LOCKINFO lockInfo;

            _configStore.Store.GetLockInfo(convertedId, out lockState, out lockInfo);

            // The injected factory combines the raw lock state and the converted lock details into
            // the returned ILockInfo.
            return _lockInfoFactory.Invoke(lockState, lockInfo.FromInterop());


        }

        public void Lock(IEntryId entryId)
        {
            var convertedId = _entryIdFactory.CreateTcIwEntryId(entryId).ToInterop();
            var lockInfo = new LOCKINFO();

            // Fixed-size zeroed buffers: a name shorter than the buffer is followed by zero bytes,
            // so "PC01" fills 4 bytes and leaves 124 zeros, while a name longer than the buffer
            // makes Array.Copy throw ArgumentException.
            var lockedByComputer = new sbyte[128];
            var lockedByUser = new sbyte[256];
            var computerName = Encoding.Default.GetBytes(Environment.MachineName).Select(c => (sbyte) c).ToArray();
            var userName = Encoding.Default.GetBytes(_currentUserProvider.GetCurrentUser().Name).Select(c => (sbyte) c).ToArray();

            void copyAll(sbyte[] source, sbyte[] target) {
                Array.Copy(source, target, source.Length);
            }

            copyAll(computerName, lockedByComputer);
            copyAll(userName, lockedByUser);

            lockInfo.szComputerName = lockedByComputer;
            lockInfo.szUsername = lockedByUser;
            lockInfo.LockOriginator = _LI_ORIGINATOR.Tool;

            // The unmanaged copy is freed in finally whether or not OpenEntry throws;
            // StructureToPtr gets false because the freshly allocated buffer holds no earlier
            // structure to release.
            var buffer = Marshal.AllocHGlobal(Marshal.SizeOf(lockInfo));

            try
            {
                Marshal.StructureToPtr(lockInfo, buffer, false);
                _configStore.Store.OpenEntry(convertedId, buffer, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero);
            }
            finally {
                Marshal.FreeHGlobal(buffer);
            }
        }

        public void Unlock(IEntryId entryId)
        {
            var convertedId = _entryIdFactory.CreateTcIwEntryId(entryId).ToInterop();

            _configStore.Store.UnlockEntry(convertedId);
        }

    }
}
