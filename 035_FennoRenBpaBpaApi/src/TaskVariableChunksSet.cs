/*
 * Represents a task variable whose configuration is a single in-memory TASKVARIABLE_DOMAIN record,
 * kept by the private VariableConfigurationFromVariable holder rather than in chunks. The base
 * properties and the extra ones here all read and write that record through GetConfig and
 * SetConfig. Value is computed once in the constructor from the record's encryption flag. After
 * that, Value and IsNew are plain properties stored outside the record.
 */
using FennoRen.Bpa.BpaApi.NativeStructures.Variables;
using System;

namespace FennoRen.Bpa.BpaApi
{
    internal class TaskVariableChunksSet : CommonVariableChunksSet, ITaskVariableChunksSet
    {
        public TaskVariableChunksSet(TASKVARIABLE_DOMAIN taskVariableConfiguration, Func<bool, object> taskVariableValueProvider) : base(new VariableConfigurationFromVariable(taskVariableConfiguration))
        {
            // The provider is called once, with the encryption flag of the record passed in.
            // Changing IsEncrypted later does not recompute Value.
            Value = taskVariableValueProvider(IsEncrypted);
        }

        public object Value { get; set; }

        public bool IsNew { get; set; }

        public string RawDefaultValue
        {
            get
            {
                GetConfig(out var config);
                return config.szValue;
            }
            set
            {
                GetConfig(out var config);
                config.szValue = value;
                SetConfig(ref config);
            }
        }

        /// <summary>
        /// Returns the whole record as the holder has it, including every change made through this
        /// object's setters.
        /// </summary>
        public TASKVARIABLE_DOMAIN InnerConfig
        {
            get
            {
                GetConfig(out var config);
                return config;
            }
        }

        public TASKVARIABLECATEGORY_DOMAIN Category
        {
            get
            {
                GetConfig(out var config);
                return config.category;
            }
            set
            {
                GetConfig(out var config);
                config.category = value;
                SetConfig(ref config);
            }
        }

        public TASKPARAMFLAGS_DOMAIN ParameterType
        {
            get
            {
                GetConfig(out var config);
                return config.flags;
            }
            set
            {
                GetConfig(out var config);
                config.flags = value;
                SetConfig(ref config);
            }
        }

        public bool IsPersisted
        {
            get
            {
                GetConfig(out var config);
                return config.bPersisted;
            }
            set
            {
                GetConfig(out var config);
                config.bPersisted = value;
                SetConfig(ref config);
            }
        }

        public Guid InstanceId
        {
            get
            {
                GetConfig(out var config);
                return config.guidInstance;
            }
            set
            {
                GetConfig(out var config);
                config.guidInstance = value;
                SetConfig(ref config);
            }
        }




        /// <summary>
        /// Keeps the record in a field, so every GetConfig and SetConfig of the base class acts on
        /// this one in-memory record.
        /// </summary>
        private class VariableConfigurationFromVariable : IVariableConfiguration
        {
            public VariableConfigurationFromVariable(TASKVARIABLE_DOMAIN taskVariable)
            {
                _variableConfig = taskVariable;
            }
            public void GetConfig(out TASKVARIABLE_DOMAIN variableConfig)
            {
                variableConfig = _variableConfig;
            }

            public void SetConfig(ref TASKVARIABLE_DOMAIN variableConfig)
            {
                // Replaces the stored record with the one passed in. This is how each setter's
                // change takes effect.
                _variableConfig = variableConfig;
            }

            private TASKVARIABLE_DOMAIN _variableConfig;
        }
    }
    
}
