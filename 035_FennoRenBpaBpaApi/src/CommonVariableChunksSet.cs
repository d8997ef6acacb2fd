/*
 * Exposes the fields of a TASKVARIABLE_DOMAIN record as properties over an injected
 * IVariableConfiguration, which holds the record. Every getter fetches the record through
 * GetConfig. Every setter fetches it, changes one field and writes the whole record back through
 * SetConfig. Nothing is cached in this class, so each read reflects whatever the holder currently
 * has. Subclasses use the same protected GetConfig and SetConfig to reach fields this class does
 * not expose.
 */
using FennoRen.Bpa.BpaApi.NativeStructures.Variables;
using System;

namespace FennoRen.Bpa.BpaApi
{
    internal abstract class CommonVariableChunksSet
    {
        /// <summary>
        /// The only source and sink of the configuration record. The subclass supplies it through
        /// the constructor.
        /// </summary>
        private readonly IVariableConfiguration _variableConfiguration;

        public CommonVariableChunksSet(IVariableConfiguration variableConfiguration)
        {
            _variableConfiguration = variableConfiguration;
        }

        public string ConfigName
        {
            get
            {
                GetConfig(out var config);
                return config.szName;
            }
            set
            {
                // Read-modify-write: the full record is read first, so writing it back keeps every
                // other field as it was.
                GetConfig(out var config);
                config.szName = value;
                SetConfig(ref config);
            }
        }

        public Guid CustomVariableType
        {
            get
            {
                GetConfig(out var config);
                return config.guidStructVarType;
            }
            set
            {

                GetConfig(out var config);
                config.guidStructVarType = value;
                SetConfig(ref config);
            }
        }

        public bool IsEncrypted
        {
            get
            {
                GetConfig(out var config);
                // Encryption is a single bit of the Options flags. It is true whenever that bit is
                // set, whatever the other bits hold.
                return ((config.Options & TASKVARIABLEOPTIONS_DOMAIN.TVO_ENCRYPTED) != 0);
            }
            set
            {
                GetConfig(out var config);
                if (value)
                {
                    // OR sets only this bit and leaves other option bits untouched.
                    config.Options |= TASKVARIABLEOPTIONS_DOMAIN.TVO_ENCRYPTED;
                }
                else
                {
                    // AND with the complement drops only TVO_ENCRYPTED. For example, Options
                    // holding ENCRYPTED|ARRAY becomes ARRAY.
                    config.Options &= ~TASKVARIABLEOPTIONS_DOMAIN.TVO_ENCRYPTED;
                }
                SetConfig(ref config);
            }

        }

        public bool IsArray
        {
            get
            {
                GetConfig(out var config);
                return ((config.Options & TASKVARIABLEOPTIONS_DOMAIN.TVO_ARRAY) != 0);
            }
            set
            {
                GetConfig(out var config);
                if (value)
                {
                    config.Options |= TASKVARIABLEOPTIONS_DOMAIN.TVO_ARRAY;
                }
                else
                {
                    // Same bit-clearing pattern as IsEncrypted, so the encryption bit survives
                    // toggling the array flag.
                    config.Options &= ~TASKVARIABLEOPTIONS_DOMAIN.TVO_ARRAY;
                }
                SetConfig(ref config);
            }
        }

        public string Description
        {
            get
            {
                GetConfig(out var config);
                return config.szDescription;
            }
            set
            {
                GetConfig(out var config);
                config.szDescription = value;
                SetConfig(ref config);
            }
        }

        public TASKVARIABLETYPE_DOMAIN Type
        {
            get
            {
                GetConfig(out var config);
                return config.type;
            }
            set
            {
                GetConfig(out var config);
                config.type = value;
                SetConfig(ref config);
            }
        }




        /// <summary>
        /// Protected wrappers let subclasses read and write further record fields through the same
        /// holder the base properties use.
        /// </summary>
        protected void GetConfig(out TASKVARIABLE_DOMAIN variableConfig)
        {
            _variableConfiguration.GetConfig(out variableConfig);
        }
        protected void SetConfig(ref TASKVARIABLE_DOMAIN variableConfig)
        {
            _variableConfiguration.SetConfig(ref variableConfig);
        }
    }
}
