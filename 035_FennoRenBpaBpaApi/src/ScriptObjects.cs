/*
 * Reads and writes a user's script settings stored as named chunks: the permission bits, the count
 * of allowed objects, their concatenated binary records and a flag for the get-object call. The
 * constructor decodes these chunks into properties and the shared allowed-object list, and
 * ToByteArray writes the same chunks back.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace FennoRen.Bpa.BpaApi
{
    internal class ScriptObjects : IScriptObjects
    {
        private readonly IEntryChunksSet _objectData;
        private readonly IScriptAllowedObjects _allowedObjects;

        public ScriptObjects(IByteConvertionService convertionService,  IEntryChunksSet userData, IScriptAllowedObjects allowedObjects, bool isNewUser)
        {
            
            _objectData = userData;
            _allowedObjects = allowedObjects;
            // The presence of SCPM decides whether stored settings exist; without it, no records
            // are read and a new user gets NO_OBJECT while an existing one gets ALL_OBJECTS.
            if(_objectData.IsChunkPresent("SCPM"))
            {
                ScriptPermissions=(UserScriptPermissionBitsEnum) _objectData.GetDWORDChunk("SCPM");
                var allowedCount =_objectData.GetDWORDChunk("SCOC");
                var data = _objectData.GetChunk("SCDT", new byte[0]);
                for (var i=0; i < allowedCount; i++)
                {
                    // Record i starts at i times the struct size; with size 536 and count 2, the
                    // copies cover bytes 0 to 535 and 536 to 1071.
                    var size =Marshal.SizeOf<ScriptAllowedObject._SCRIPT_ALLOWED_OBJECT>();
                    var objectData = new byte[size];
                    Array.Copy(data,i*size,objectData,0,size);
                    _allowedObjects.Add(new ScriptAllowedObject(convertionService,objectData));
                }
            }
            else
            {
                ScriptPermissions = isNewUser? UserScriptPermissionBitsEnum.NO_OBJECT: UserScriptPermissionBitsEnum.ALL_OBJECTS;
            }
            AllowGetObjectCall = _objectData.GetBOOLChunk("SGOB",false);

        }

        

        public UserScriptPermissionBitsEnum ScriptPermissions { get; set;}

        public bool AllowGetObjectCall { get; set;}

        public IScriptAllowedObjects AllowedObjects => _allowedObjects;

        public byte[] ToByteArray()
        {
            var ret = new ManagedCData();
            // SCPM is always written, so a reloaded user takes the stored branch of the
            // constructor.
            ret.AddDWORDChunk("SCPM",(int)ScriptPermissions);
            ret.AddDWORDChunk("SCOC",_allowedObjects.Count());
            var v =new byte[0];
            foreach (var i in _allowedObjects)
            {
                v = v.Concat(i.ToByteArray()).ToArray();
            }

            ret.AddChunk("SCDT",v);
            ret.AddBOOLChunk("SGOB",AllowGetObjectCall );
            return ret.GetChunkData();

        }

        
    }
}
