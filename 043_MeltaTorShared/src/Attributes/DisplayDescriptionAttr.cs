using System;
using MeltaTor.Shared.Helpers;

namespace MeltaTor.Shared.Attributes
{
    /// <summary>
    /// Progress text of an operation: a string of the add-in string table (component 34), or the
    /// default text when it is not translated.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public class DisplayDescriptionAttr : Attribute
    {
        public DisplayDescriptionAttr(uint resourceId, string defaultText)
        {
            ResourceId = resourceId;
            DefaultText = defaultText;
        }

        public uint ResourceId { get; private set; }

        public string DefaultText { get; private set; }

        public virtual string Text
        {
            get { return ResourceAddInHelper.GetStringDefault(ResourceId, DefaultText); }
        }
    }

    /// <summary>
    /// Progress text taken from the core string table (component 33).
    /// </summary>
    public class CoreDisplayDescriptionAttr : DisplayDescriptionAttr
    {
        public CoreDisplayDescriptionAttr(uint resourceId, string defaultText)
            : base(resourceId, defaultText)
        {
        }

        public override string Text
        {
            get { return ResourceCoreHelper.GetStringDefault(ResourceId, DefaultText); }
        }
    }
}
