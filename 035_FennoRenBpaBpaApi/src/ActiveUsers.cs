/*
 * Lists the users who are logged on right now. Each enumeration asks the client connector for a
 * fresh native buffer and converts it into ACTIVEUSERENTRY_DOMAIN entries. Each entry is matched
 * to a known user by entry id, and the factory wraps every matched pair. Entries with no matching
 * user are dropped.
 */
using FennoRen.Bpa.BpaApi.NativeStructures;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace FennoRen.Bpa.BpaApi
{
	internal class ActiveUsers : IActiveUsers, IEnumerable<IActiveUser>, IEnumerable
	{
		private readonly Func<IUsers> _getUsers;
		private readonly IInternalEntryIdComparer _entryIdComparer;
		private readonly IByteConvertionService _byteConverter;
		private readonly ActiveUserFactory _activeUserFactory;
		private readonly Func<byte[]> _getNativeActiveUsersBytes;

		public ActiveUsers(Func<IClientConnectorDomain> getClientConnector, Func<IUsers> getUsers, IInternalEntryIdComparer entryIdComparer, IByteConvertionService byteConverter, ActiveUserFactory activeUserFactory)
		{
			_getUsers = getUsers;
			_entryIdComparer = entryIdComparer;
			_byteConverter = byteConverter;
			_activeUserFactory = activeUserFactory;
			// The fetch sits in a delegate, so every enumeration calls the connector again and
			// sees the current logons. The count output is discarded.
			_getNativeActiveUsersBytes = delegate
			{
				getClientConnector().GetLoggedOnUsers(out uint _, out byte[] prgActiveUserBuffer);
				return prgActiveUserBuffer;
			};
		}

		public IEnumerator<IActiveUser> GetEnumerator()
		{
			return this.ListActiveUsers().GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}

		private IEnumerable<IActiveUser> ListActiveUsers()
		{
			byte[] activeUsersBuffer = _getNativeActiveUsersBytes();
			// A null buffer counts as no logons and gives an empty sequence.
			if (activeUsersBuffer == null)
			{
				return Enumerable.Empty<IActiveUser>();
			}

			List<ACTIVEUSERENTRY_DOMAIN> nativeActiveUsers = _byteConverter.ByteArrayToStructures<ACTIVEUSERENTRY_DOMAIN>(activeUsersBuffer).ToList();
			List<IUser> users = _getUsers().ToList();
			return (from nativeUser in nativeActiveUsers
							 select new
							 {
								 // This is a linear search over all users for each native entry.
								 // An id that matches no user gives null here, and the where
								 // clause removes it, so only entries known on both sides come
								 // back.
								 User = users.FirstOrDefault((IUser u) => _entryIdComparer.Equals(nativeUser.eidEntry, u.NativeUser.EntryId)),
								 NativeActiveUser = nativeUser
							 }
							 into match
							 where match.User != null
							 select match).Select(match =>
							 {
								 IActiveUser result = _activeUserFactory(match.User, match.NativeActiveUser);
								 // The ToList below materializes the results, so the factory runs
								 // once for each match during this call.
								 return result;
							 }).ToList();
		}
	}
}
