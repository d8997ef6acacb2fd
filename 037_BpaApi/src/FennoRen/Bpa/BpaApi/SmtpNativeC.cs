/*
 * Collects settings passed in from native code. SetTokenManagerProperties stores a store pointer,
 * then calls SetAPDRoot, and keeps the tool GUID and connection name only if that call succeeds.
 * SetOAuth2Properties stores the OAuth2 client values separately.
 */
using System;
using IWTYPESLib;

namespace FennoRen.Bpa.BpaApi
{
    public class AddressBookNative
    {
        public AddressBookNative()
        {
        }
    }

    public partial class SmtpClientNative
    {
        private unsafe IStoreMain* _pCfgStore;
        private unsafe IWENTRYID* _peidAPDRoot;
        private Guid _guidTool;
        private String _strConnectionName;
        private String _strOAuth2ClientId;
        private String _strOAuth2TokenEndpoint;

        public unsafe SmtpClientNative()
        {
            // Both pointers start null until SetTokenManagerProperties assigns the store.
            _pCfgStore = (IStoreMain*)null;
            _peidAPDRoot = (IWENTRYID*)null;
        }

        public unsafe int SetTokenManagerProperties(void* pCfgStore, Guid toolGuid, String connectionName)
        {

            // The pointer is assigned before SetAPDRoot runs and stays set even if that call
            // fails.
            _pCfgStore = (IStoreMain*)pCfgStore;

            int hr;
            hr = SetAPDRoot(toolGuid);
            // A negative HRESULT means failure, so the earlier connection name and GUID are kept.
            if (hr < 0)
            {
                return hr;
            }

            _strConnectionName = connectionName;
            _guidTool = toolGuid;

            return hr;
        }

        public int SetOAuth2Properties(String clientId, String tokenEndpoint)
        {
            _strOAuth2ClientId = clientId;
            _strOAuth2TokenEndpoint = tokenEndpoint;
            // Always returns 0, and the values are stored as given, null included.
            return 0;
        }
    }
}
