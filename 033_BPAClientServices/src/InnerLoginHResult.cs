/*
 * Turns the HRESULT of a failed login into a user-facing message. It can be built from the code
 * directly or from an exception's HResult. Message is null for any code without a known text.
 */
using System;

namespace BPAClientServices
{
    /// <summary>
    ///     Defines the structure of a failed login exception.
    /// </summary>
    public struct InnerLoginHResult
    {
        /// <summary>
        /// The codes are cast with unchecked because failure HRESULTs have the high bit set and
        /// exceed int.MaxValue as unsigned literals.
        /// </summary>
        private const int USER_ALREADY_LOGGED = unchecked((int)0x80041171);
        private const int IWIP_E_USERNAME_NOT_SPECIFIED = unchecked((int)0x80040B07);
        private const int IWIP_E_SERVER_TOO_OLD = unchecked((int)0x80040B0D);

        public InnerLoginHResult(int hr)
        {
            this.hr = hr;
        }

        public static InnerLoginHResult FromException(Exception ex)
        {
            return new InnerLoginHResult(ex.HResult);
        }

        private readonly int hr;

        public string Message
        {
            get
            {
                switch (hr)
                {
                    case USER_ALREADY_LOGGED:
                    // Both codes share the already-logged-in message.
                    case IWIP_E_USERNAME_NOT_SPECIFIED:
                        return "The system could not log you on because you are already logged in elsewhere.";

                    case IWIP_E_SERVER_TOO_OLD:
                        return InnerLoginErrorMessages.ServerToolOld;
                }

                // Null tells the caller that no specific text applies to this code.
                return null;
            }
        }
    }
}
