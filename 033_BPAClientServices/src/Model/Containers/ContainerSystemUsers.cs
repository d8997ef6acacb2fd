/*
 * Presents the session's user list as sorted SystemUser items for managing user accounts.
 * GetChildItems wraps each non-hidden API user through the injected factory, and ChildItems then
 * marks each one as logged in or not from the session's server status and sorts them by display
 * name. CreateUser, AddChildItem and DeleteChildItem all act on the same IUsers collection held in
 * ApiItem. The delete command refuses the default administrator and any account that is currently
 * logged in before deleting anything.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows.Input;

using FennoRen.Bpa.BpaApi;
using FennoRen.Bpa.BpaApi.Internal;

using BPAClientServices.Exceptions;
using BPAClientServices.Interfaces;
using BPAClientServices.Extensions;
using BPAClientServices.ViewModelBase.Commands;

namespace BPAClientServices.Model.Containers
{
	/// <summary>
	/// Class for all user security, this allows the management of names user accounts.
	/// </summary>
	public sealed class ContainerSystemUsers : APIContainerItem, IIconIndexProvider, ISystemMenuItem
	{
        readonly SystemUserFactory _systemUserFactory;
		public ContainerSystemUsers(IUsers apiUsers, IBpaSession session, ITaskProcessor taskQueue, SystemUserFactory systemUserFactory)
            : base(session, "Users", apiUsers, taskQueue)
		{
            _systemUserFactory = systemUserFactory;
            _session = session ?? throw new ArgumentNullException("session");
		}

		public int IconIndex
		{
			get { return 7; }
		}

        public override ICommand CmdDeleteItems => RelayCmdFactory.CreateConfirmationCommand<IList>(
            list =>
            {

                // Logged-in user IDs go into a hash set so each selected user is checked in
                // constant time; the cast means the session must implement IInternalBpaSession or
                // this throws InvalidCastException.
                var activeUsers = ((IInternalBpaSession)_session).ServerStatus.ActiveUsers().Select(e => e.User.UserId.Id).ToHashSet();
                //we cannot delete the default administrater
                if (list.Cast<SystemUser>().FirstOrDefault(e => e.IsDefaultAdmin) != null)
                    throw new UIValidationException("The default administrator account cannot be deleted", "Delete Users");
                //we cannot delete the acive user
                var active = list.Cast<SystemUser>().FirstOrDefault(e => activeUsers.Contains(e.APIID.Id));
                if (active != null)
                    throw new UIValidationException($"Cannot delete user '{active.DisplayName}' as this account is currently logged in.", "Delete Users");

                // Both checks run over the whole selection before any deletion, so a rejected
                // selection deletes nothing; each DeleteChildItem call also refreshes the
                // container.
                foreach (object item in list)
                {
                    DeleteChildItem(item as SystemUser);
                }
            },
            list => list.AreAllItemsOfType<SystemUser>() && CanOpenAnother && list.Count == 1,
            "Confirm user delete",
            list => list.Count== 1?$"Do you want to delete user '{((SystemUser)list[0]).DisplayName}'?" : $"Do you want to delete the {list.Count} selected users?"
        );

        /// <summary>
        /// The generic delete never runs because its can-execute always returns false, leaving
        /// CmdDeleteItems as the only delete path.
        /// </summary>
        public override ICommand CmdDeleteItemGeneric => RelayCmdFactory.CreateCommand(() => { }, () => false);

        public override IList<ISystemItem> ChildItems
        {
            get
            {
                // Returns null when the base list is null; the cast throws if any child is not a
                // SystemUser.
                var users = base.ChildItems?.Cast<SystemUser>().ToList();
                if (users == null)
                    return null;

                if (users.Any())
                {
                    // The server status is queried only when there are users to mark.
                    var activeUsers = ((IInternalBpaSession)_session).ServerStatus.ActiveUsers().Select(e => e.User.UserId.Id).ToHashSet();

                    foreach (var item in users)
                    {
                        item.IsLoggedInCache = activeUsers.Contains(item.APIID.Id);
                    }
                }
                // Sorting happens on every read, so callers always see users ordered by
                // DisplayName.
                var ret = users.OrderBy(e => e.DisplayName).Cast<ISystemItem>().ToList();
                return ret;
            }
        }

        public override ISystemItem AddChildItem(IAPIItem itemContainer)
		{
			// The wrapper's API object is added to the API users collection, and the same wrapper
			// is returned; a non-IUser API object makes the cast throw.
			FennoRen.Bpa.BpaApi.IUsers users = (FennoRen.Bpa.BpaApi.IUsers)ApiItem;
            object user = itemContainer.APIItem;
            users.Add((IUser)user);

            return (ISystemItem)itemContainer;
        }

        public SystemUser CreateUser()
        {
            FennoRen.Bpa.BpaApi.IUsers users = (FennoRen.Bpa.BpaApi.IUsers)ApiItem;
            IUser user = users.New();
            // The factory gets true here for a newly created user, while GetChildItems passes
            // false for existing ones.
            return _systemUserFactory(true, user, this);
        }

		public override IList<ISystemItem> GetChildItems()
		{
            IList<ISystemItem> collColums = new ObservableCollection<ISystemItem>();

			FennoRen.Bpa.BpaApi.IUsers coll = (FennoRen.Bpa.BpaApi.IUsers)ApiItem;
			if (coll != null)
			{
				// Users flagged HiddenUser on their native user are never wrapped, so they never
				// appear as children.
				foreach (IUser user in coll.Where(user => !user.NativeUser.HiddenUser))
				{
					collColums.Add(_systemUserFactory(false, user, this));
				}
			}
			return collColums;
		}

		public override void DeleteChildItem(ISystemItem item)
		{
			FennoRen.Bpa.BpaApi.IUsers users = (FennoRen.Bpa.BpaApi.IUsers)ApiItem;
			// A null item, or one that is not IAPIItem, throws NullReferenceException here; after
			// deletion the child list is rebuilt.
			users.Delete((item as IAPIItem).APIItem as IUser);
			Refresh();
		}

		protected override object GetMergeKey(IAPIItem item)
		{
			// Children are matched across refreshes by their API ID.
			return item.APIID;
		}
	}
}
