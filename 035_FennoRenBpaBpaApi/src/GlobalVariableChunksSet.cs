/*
 * Presents one global variable as two chunk sets. The config set is held directly and carries the
 * name, the _NEW marker, the timestamps and, in its "SVAR" chunk, the configuration record behind
 * the inherited properties. The value set is resolved lazily and carries the value name, its
 * timestamps and the value itself in an "SVVD" stream chunk, plain or encrypted. The value
 * accessor is built by the factory only on the first SetValue or GetPersitedValue call. From then
 * on it keeps the value set it saw at that moment.
 */
using FennoRen.Bpa.BpaApi.Common;
using FennoRen.Bpa.BpaApi.NativeStructures.Variables;
using System;

namespace FennoRen.Bpa.BpaApi
{
    internal class GlobalVariableChunksSet : CommonVariableChunksSet, IGlobalVariableChunksSet
    {
        /// <summary>
        /// The base class's configuration holder reads the record from the config set's "SVAR"
        /// chunk and saves it by adding that chunk again. Every inherited property therefore
        /// round-trips through that chunk.
        /// </summary>
        public GlobalVariableChunksSet(IEntryChunksSet configChunksSet, Lazy<IEntryChunksSet> valueChunksSetFun, VariableConfigurationFactory variableConfigurationFactory, VariableValueFactory variableValueFactory) : base(variableConfigurationFactory(() => configChunksSet.GetChunk("SVAR"),
            configBytes => configChunksSet.AddChunk("SVAR", configBytes)))
        {
            innerValueChunksSet = valueChunksSetFun;
            // The lambda reads innerValueChunksSet only when it first runs. A value set assigned
            // before the first value access is the one used; a set assigned after it is not seen
            // by the accessor.
            _variableValue = new Lazy<IVariantVariableValue>(() =>
            {
                var valueChunksSet = innerValueChunksSet.Value;
                // The delegates are, in order: plain write, encrypted write, plain read and
                // encrypted read, all on the "SVVD" stream chunk. The encrypted pair uses
                // StringVariableEncryptionKey.
                return variableValueFactory(
                    data => valueChunksSet.AddStreamChunk("SVVD", data),
                    data => valueChunksSet.AddEncryptedStreamChunk("SVVD", StringVariableEncryptionKey, data), ()=>valueChunksSet.GetStreamChunk("SVVD"),
                    () => valueChunksSet.GetEncryptedStreamChunk("SVVD", StringVariableEncryptionKey));
            });
            InnerConfigChunksSet = configChunksSet;
        }

        public IEntryChunksSet InnerConfigChunksSet { get; }

        public IEntryChunksSet InnerValueChunksSet
        {
            get =>
                innerValueChunksSet.Value;
            set
            {
                // Wrapping the assigned set in a new Lazy makes the getter return it directly. It
                // does not replace a value accessor already created in _variableValue.
                innerValueChunksSet = new Lazy<IEntryChunksSet>(() => value);
            }
        }

        public string Name
        {
            get
            {
                return InnerConfigChunksSet.GetName();
            }
            set
            {
                InnerConfigChunksSet.AddName(value);
            }
        }
        public bool IsNew
        {
            get
            {
                // A new variable is marked only by the presence of a "_NEW" chunk. The chunk's
                // content is never read.
                return InnerConfigChunksSet.IsChunkPresent("_NEW");
            }
            set
            {
                if (value)
                {
                    InnerConfigChunksSet.AddBOOLChunk("_NEW", true);
                }
                else
                {
                    // Clearing removes the chunk instead of writing false, because the getter
                    // tests presence only.
                    InnerConfigChunksSet.RemoveChunk("_NEW");
                }
            }
        }
        public string ValueName
        {
            get
            {
                return InnerValueChunksSet.GetName();
            }
            set
            {
                InnerValueChunksSet.AddName(value);
            }
        }

        public DateTime CreatedAt
        {
            get => InnerConfigChunksSet.GetLocalFileTimeChunk("TIME");
            set => InnerConfigChunksSet.AddFileTimeChunk("TIME", value);
        }

        public DateTime UpdatedAt
        {
            get => InnerConfigChunksSet.GetLocalFileTimeChunk("UPDT");
            set => InnerConfigChunksSet.AddFileTimeChunk("UPDT", value);
        }

        /// <summary>
        /// The getter and the setter both use the value set's "TIME" chunk.
        /// </summary>
        public DateTime? ValueCreatedAt
        {
            get
            {
                // Both checks return null instead of throwing when there is no value set or it has
                // no "TIME" chunk. A value without a stored creation time therefore reads as null.
                if (InnerValueChunksSet == null)
                {
                    return null;
                }
                if (!InnerValueChunksSet.IsChunkPresent("TIME"))
                {
                    return null;
                }
                return InnerValueChunksSet.GetLocalFileTimeChunk("TIME");
            }
            set
            {
                if (InnerValueChunksSet == null)
                {
                    return;
                }
                if (value == null)
                {
                    // Assigning null removes the chunk, which the getter then reports as null.
                    InnerValueChunksSet.RemoveChunk("TIME");
                }
                else
                {
                    InnerValueChunksSet.AddFileTimeChunk("TIME", value.Value);
                }
            }
        }

        public DateTime? ValueUpdatedAt
        {
            get
            {
                if (InnerValueChunksSet == null)
                {
                    return null;
                }
                if (!InnerValueChunksSet.IsChunkPresent("UPDT"))
                {
                    return null;
                }
                return InnerValueChunksSet.GetLocalFileTimeChunk("UPDT");
            }
            set
            {
                if (value == null)
                {
                    InnerConfigChunksSet.RemoveChunk("UPDT");
                }
                else
                {
                    InnerConfigChunksSet.AddFileTimeChunk("UPDT", value.Value);
                }
            }
        }

        public void SetValue(object value, bool isEncrypted = false)
        {
            // The first call here or in GetPersitedValue builds the accessor. isEncrypted is
            // passed to it unchanged.
            _variableValue.Value.SetValue(value, isEncrypted);
        }

        public object GetPersitedValue(bool isEncrypted = false)
        {
            return _variableValue.Value.GetValue(isEncrypted);
        }

        /// <summary>
        /// Hides the protected base SetConfig with a public one, so callers can write a whole
        /// record into the "SVAR" chunk in one step.
        /// </summary>
        public new void SetConfig(ref TASKVARIABLE_DOMAIN variableConfig)
        {
            base.SetConfig(ref variableConfig);
        }

        private const string StringVariableEncryptionKey = "<STRING_VARIABLE_ENCRYPTION_KEY>";
        private readonly Lazy<IVariantVariableValue> _variableValue;
        private Lazy<IEntryChunksSet> innerValueChunksSet;
    }
}
