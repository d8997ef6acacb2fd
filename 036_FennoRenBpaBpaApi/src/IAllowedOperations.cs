namespace FennoRen.Bpa.BpaApi
{
    /// <summary>
    ///     Stellt Informationen bereit welche Operationen auf einem 
    ///     <see cref="IUser"/> ausgeführt werden dürfen.
    /// </summary>
    public interface IAllowedOperations
    {
        /// <summary>
        ///     Gibt an, ob der 
        ///     <see cref="IUser.Settings"/><see cref="IUserSettings.AccessSettingsEnabled"/>
        ///     geändert werden darf.
        /// </summary>
        /// <remarks>
        ///     Will man "MemoryAccess" eines <see cref="IUser" /> modifizieren, muss 
        ///     sichergestellt werden,
        ///     dass <see cref="CanModifyUserMemoryAccess" /> true zurück liefert.
        /// </remarks>
        bool CanModifyUserMemoryAccess { get; }

        /// <summary>
        ///     Gibt an, ob der 
        ///     <see cref="IUser.Settings"/> geändert werden darf.
        /// </summary>
        /// <remarks>
        ///     Will man ein <see cref="IUser" />modifizieren, 
        ///     muss sichergestellt werden,
        ///     dass <see cref="CanModifyUserAllowedTools" /> true zurück liefert.
        /// </remarks>
        bool CanModifyUserAllowedTools { get; }

        /// <summary>
        ///     Gibt an, ob der <see cref="IUser.AuthenticationType"/> geändert werden darf.
        /// </summary>
        /// <remarks>
        ///     Will man den <see cref="IUser.AuthenticationType" />des <see cref="IUser" />
        ///     kann man dies nur machen,
        ///     wenn <see cref="CanModifyUserAuthenticationType"/> true zurück gibt.
        /// </remarks>
        bool CanModifyUserAuthenticationType { get; }

        /// <summary>
        ///     Gibt an, ob der Zustand der <see cref="IUser.Disabled"/> geändert werden darf.
        /// </summary>
        /// <remarks>
        ///     Will man den <see cref="IUser.Disabled" />des 
        ///     <see cref="IUser"/> Zustand eines Benutzers 
        ///     Status setzen kann man dies nur machen,
        ///     wenn <see cref="CanModifyUserDisabledState" />true zurück gibt.
        /// </remarks>
        bool CanModifyUserDisabledState { get; }

        /// <summary>
        ///     Gibt an, ob der Nutzername <see cref="IUser.Name"/> geändert werden darf.
        /// </summary>
        /// <remarks>
        ///     Will man den <see cref="IUser.Name" />des <see cref="IUser"/> Nutzername ändern kann man dies nur machen, wenn <see cref="CanModifyUserName" />
        ///     true zurück gibt.
        /// </remarks>
        bool CanModifyUserName { get; }

        /// <summary>
        ///     Gibt an, ob der Serverroles des Nutzers <see cref="IUser"/> geändert werden darf.
        /// </summary>
        /// <remarks>
        ///     Will man den <see cref="IUser.ServerRoles" />des <see cref="IUser"/>Server-Roles eines  <see cref="IUser"/> eines Benutzers
        ///     setzen kann man dies nur machen, wenn <see cref="CanModifyUserServerRoles" /> true zurück gibt.
        /// </remarks>
        bool CanModifyUserServerRoles { get; }

        /// <summary>
        ///     Gibt an, ob der Nutzer <see cref="IUser"/> gelöscht werden darf.
        /// </summary>
        bool CanDeleteUser { get; }

        /// <summary>
        ///     Gibt an, ob der Nutzer <see cref="IUser"/> erstellt werden darf.
        /// </summary>
        bool CanCreateUser { get; }
    }
}
