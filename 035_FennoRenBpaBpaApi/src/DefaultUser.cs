/*
 * Builds a new user entry from default values and turns it into a chunk set ready to store. It
 * holds an encrypted native user record, the upper-cased name under LKP1, the allowed-actions and
 * script-object chunks, and a USVE marker.
 */
using System;

namespace FennoRen.Bpa.BpaApi
{
    class DefaultUser
    {
        private const string USER_ENC_KEY = "<USER_ENCRYPTION_KEY>";
        private readonly INativeUser _tcUser;
        private readonly IScriptObjects _scriptObjects;
        private readonly IAllowedActions _allowedActions;

        public DefaultUser(IEntryId entryId, IByteConvertionService convertionService, CreateSidMaxDelegate sidmaxFactory, CreateNativeUserWithDefaultValuesDelegate tcUserFactory, ScriptObjectsFactory scriptObjectsFactory, AllowedActionsFactory allowedActionsFactory)
        {
            _tcUser = tcUserFactory(entryId, convertionService, sidmaxFactory);
            _scriptObjects = scriptObjectsFactory(new ManagedCData(), true);
            // The allowed actions start from an empty chunk set with the non-administrator flag.
            // With the AllowedActions shown, that empty set has no ACCT, so default rights are
            // built.
            _allowedActions = allowedActionsFactory(false, new ManagedCData());
        }

        public IEntryChunksSet ToChunkSet()
        {
            var result = new ManagedCData();

            result.AddEncryptedChunk("USRE", USER_ENC_KEY, _tcUser.ToByteArray());

            result.AddTextChunk("LKP1", _tcUser.Name.ToUpper());

            result.AddChunkData(_allowedActions.ToByteArray());            

            result.AddChunkData(_scriptObjects.ToByteArray());

            // With the AllowedActions shown, ToByteArray writes only ACCT and ACTS, so USVE is
            // added here. Without it, a later load would also grant every event provider.
            result.AddDWORDChunk("USVE", 1);

            return result;
        }
    }
}
