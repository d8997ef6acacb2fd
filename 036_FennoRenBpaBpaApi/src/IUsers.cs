/*
 * Enumerates users, finds one by id or predicate, exposes the everyone user, and creates, adds,
 * updates and deletes users.
 */
namespace FennoRen.Bpa.BpaApi
{
    using System;
    using System.Collections.Generic;

    public interface IUsers : IEnumerable<IUser>
    {
        IUser New();

        void Add(IUser user);

        void Update(IUser user);

        void Delete(IUser user);

        IUser GetSingle(Predicate<IUser> where);

        IUser this[IEntryId id] { get; }

        IEveryoneUser EveryoneUser { get; }
    }
}
