/*
 * Holds the settings of one step and lets a caller tell whether they changed since an earlier
 * copy. Clone copies every setting, serializes the current DTL transformation to XML in
 * DtlTransformationData and clones SourceDataControlData. CompareTo later parses that stored XML
 * from the argument and checks it against this object's live transformation, then checks each
 * remaining setting. Comparing the current data with an earlier clone therefore detects edits made
 * in between.
 */
using System;
using Dtl.Config.Interfaces;
using RALVANO.StrongTypes;
using Tool.SourceDataControl;

namespace Tool.StepConfiguration
{
    public class ConfigFormData : ICloneable, IComparable
    {
        public TaskFailOptions       TaskFailOptions;
        public StepFailOptions       StepFailOptions;
        public String                StepName;
        public String                CustomOutputHeader;
        public Boolean               UseCustomOutputHeader;
        public Boolean               OutputRawXML;
        public String                StepDescription;
        public IDtlConfiguration     DtlConfiguration;
           /// <summary>
           /// Set only by the constructor and handed on by Clone, so every copy shares the same
           /// manager.
           /// </summary>
           public IDatabaseConnectionsManager ConnectionsManager;
        public String DtlTransformationData;
        public SourceDataControlData SourceDataControlData;
        public ConfigFormData(IDatabaseConnectionsManager databaseConnectionManager)
        {
            this.ConnectionsManager = databaseConnectionManager;
        }

        public Object Clone()
        {
            ConfigFormData configFormData = new ConfigFormData(this.ConnectionsManager);

            configFormData.TaskFailOptions       = this.TaskFailOptions;
            configFormData.StepFailOptions       = this.StepFailOptions;
            configFormData.StepDescription       = this.StepDescription;
            configFormData.StepName              = this.StepName;
            configFormData.CustomOutputHeader    = this.CustomOutputHeader;
            configFormData.UseCustomOutputHeader = this.UseCustomOutputHeader;
            configFormData.OutputRawXML          = this.OutputRawXML;
            
            configFormData.DtlConfiguration      = this.DtlConfiguration;
            // DtlConfiguration itself stays shared with the original, so this XML is the clone's
            // fixed snapshot of the transformation as it is at clone time.
            configFormData.DtlTransformationData    = this.DtlConfiguration.Transformation.ToXml(); 
            configFormData.SourceDataControlData =                       (SourceDataControlData)this.SourceDataControlData.Clone();
            return configFormData;
        }

        /// <summary>
        /// Acts as an equality test: returns 0 only when every checked value matches, and -1 for a
        /// non-ConfigFormData argument or any difference, never a positive value.
        /// </summary>
        public int CompareTo(Object obj)
        {
            var tc = new TransformationComparer();
            var b = obj as ConfigFormData;

            if (b == null)
                return -1;

            // Reads the argument's stored XML rather than its live DtlConfiguration, so edits made
            // after a clone show up as a mismatch.
            var savedTransformation = Dtl.Shared.DataObjects.Transformation.FromXml(b.DtlTransformationData);

            if (tc.Compare
                (savedTransformation, this.DtlConfiguration.Transformation) != 0)
                return -1;
                        // StepFailOptions is compared like the other settings.
                        if (b.StepFailOptions != StepFailOptions)          return -1;
                        if (b.StepDescription != StepDescription)          return -1;
            if (b.TaskFailOptions != TaskFailOptions)          return -1;
            if (b.StepName != StepName)                        return -1;
            if (b.CustomOutputHeader != CustomOutputHeader)    return -1;
            if (b.UseCustomOutputHeader != UseCustomOutputHeader) return -1;
            if (b.OutputRawXML != OutputRawXML)                return -1;
            if (b.SourceDataControlData.CompareTo
                (this.SourceDataControlData) != 0)             return -1;

            return 0;
        }
    }
}
