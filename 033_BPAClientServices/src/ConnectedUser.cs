/*
 * Wraps a native user object to answer role checks against a Model.UserRole value. A static table
 * maps each of nine roles to the matching administrator property of the native user. IsInAnyRole
 * checks only the roles whose bits are set in the requested value.
 */
using FennoRen.Bpa.BpaApi;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BPAClientServices
{
    public class ConnectedUser
    {
        private readonly INativeUser user;

        public IEntryId EntryId => user.EntryId;

        private static readonly Dictionary<Model.UserRole, Func<INativeUser, bool>> map =
            new Dictionary<Model.UserRole, Func<INativeUser, bool>>()
            {
                [Model.UserRole.FormulaAdministrator] = (user) => user.IsFormulaAdministrator,
                [Model.UserRole.FunctionAdministrator] = (user) => user.IsFunctionAdministrator,
                [Model.UserRole.RepositoryAdministrator] = (user) => user.IsRepositoryAdministrator,
                [Model.UserRole.SecurityAdministrator] = (user) => user.IsSecurityAdministrator,
                [Model.UserRole.ServerAdministrator] = (user) => user.IsServerAdministrator,
                [Model.UserRole.SystemAdministrator] = (user) => user.IsSystemAdministrator,
                [Model.UserRole.TaskAdministrator] = (user) => user.IsTaskAdministrator,
                [Model.UserRole.ToolAdministrator] = (user) => user.IsToolAdministrator,
                [Model.UserRole.VariableAdministrator] = (user) => user.IsVariableAdministrator
            };

        /// <summary>
        /// Returns true as soon as one table role whose bits are all set in roles maps to a true
        /// property. For example, FormulaAdministrator combined with TaskAdministrator gives true
        /// for a user who is only a task administrator. Requested bits with no table entry never
        /// contribute.
        /// </summary>
        public bool IsInAnyRole(Model.UserRole roles)
        {
            return map.Any(e => roles.HasFlag(e.Key) && e.Value(user));
        }

        public ConnectedUser(INativeUser user)
        {
            this.user = user;
        }
    }
}
