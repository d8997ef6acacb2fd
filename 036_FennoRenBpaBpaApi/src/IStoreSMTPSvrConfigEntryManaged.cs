/*
 * Describes a settable SMTP server configuration entry: server name and port, authentication and
 * logon credential settings, secure SMTP flags, connection data and authentication status, plus a
 * conversion of the whole entry into an entry chunk set.
 */
using System;

namespace FennoRen.Bpa.BpaApi
{
    public interface IStoreSMTPSvrConfigEntryManaged
    {
        String ServerName { get; set; }
        Int32 ServerPort { get; set; }
        Boolean SendPlainTextUsingHTML { get; set; }
        Boolean UseAuthentication { get; set; }
        Int32 AuthenticationType { get; set; }
        Boolean SpecifyLogonCredentials { get; set; }
        String LogonCredUsername { get; set; }
        String LogonCredPassword { get; set; }
        String LogonCredDomain { get; set; }
        Boolean AbortSendAuthNotSupp { get; set; }
        Boolean AbortSendAuthFail { get; set; }
        Boolean UseSecureSMTP { get; set; }
        Boolean RequireSecureSMTP { get; set; }
        /// <summary>
        /// ConnetionCount has only a getter, unlike the other members, so callers of the interface
        /// can read it but not assign it.
        /// </summary>
        Int32 ConnetionCount { get; }
        Byte[] ConnectionData { get; set; }
        Boolean UnicodeSubject { get; set; }
        Int32 AuthenticationStatus { get; set; }
        Boolean Authenticated { get; set; }

        IEntryChunksSet ToChunkSet();
    }
}
