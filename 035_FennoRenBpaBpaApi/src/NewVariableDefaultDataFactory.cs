/*
 * Builds the chunk set for a variable that has not been stored yet. It starts from an empty set,
 * gives it the name, sets equal creation and update times, stores a native config struct marked
 * persisted with the same name, and sets IsNew.
 */
using FennoRen.Bpa.BpaApi.NativeStructures.Env;
using FennoRen.Bpa.BpaApi.NativeStructures.ParamInfo;
using FennoRen.Bpa.BpaApi.NativeStructures.Variables;

namespace FennoRen.Bpa.BpaApi
{
    internal class NewVariableDefaultDataFactory : INewVariableDefaultDataFactory
         {
            private readonly EmptyGlobalVariableChunksSetFactory _emptyGlobalVariableChunksSetFactory;
            private readonly ICurrentTime _currentTime;
            public NewVariableDefaultDataFactory(EmptyGlobalVariableChunksSetFactory emptyGlobalVariableChunksSetFactory, ICurrentTime currentTime)
            {
                _currentTime = currentTime;
                _emptyGlobalVariableChunksSetFactory = emptyGlobalVariableChunksSetFactory;
            }

            public IGlobalVariableChunksSet NewDefaultData(string name)
            {
                var result = _emptyGlobalVariableChunksSetFactory();
                result.Name = name;
                // A single clock reading is used, so CreatedAt and UpdatedAt start out equal.
                var now = _currentTime.Now;
                result.CreatedAt = now;
                result.UpdatedAt = now;
                var config = new TASKVARIABLE_DOMAIN
                {
                    bPersisted = true,
                    szName = name
                };
                result.SetConfig(ref config);
                // IsNew lets GlobalVariable.Save recognise the data as new, which decides whether
                // a null value leaves the value set detached during the store write.
                result.IsNew = true;
                return result;
            }
         }
}
