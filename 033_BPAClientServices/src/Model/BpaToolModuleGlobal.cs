/*
 * Implements the Decision tool as a global tool module whose view dictionary comes from a fixed
 * XAML resource. It cannot be configured, lists itself under a single General category, and
 * creates its steps through the parent task's CreateToolStepDecision. Permission checks always
 * pass, and the module name is a fixed string rather than one taken from the assembly.
 */
using BPAClientServices.Exceptions;
using RALVANO.StrongTypes;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Security;
using System.Windows;
using BPAClientServices.ViewModelBase;
using IWTYPESLib;
using BPAClientServices.ViewModelBase.Commands;
using BPAClientServices.Interfaces;
using BPAClientServices.Communications.DirectAPI;
using BPAClientServices.Model.Containers;
using FennoRen.Bpa.BpaApi;
using FennoRen.Bpa.BpaApi.Internal;

namespace BPAClientServices.Model
{
    public class BpaToolModuleGlobal : BPAToolModule
    {
        public BpaToolModuleGlobal() : base ("Decision")
        {
            _viewDict.Source = new Uri("/BPAClientControl;component/BPAView/Templates/BPATools/DecisionTool.xaml", UriKind.RelativeOrAbsolute);
        }

        public override void Configure()
        {
            // Configuration is refused with a validation error, so the base Configure, which loads
            // a view model, never runs for this tool.
            throw new UIValidationException("This tool requires no configuration.");
        }

        public override IToolStepConfig CreateStep(IContainerTask parentTask, Action<IToolStepConfig> cb)
        {
            // The step takes the module's display name, and the callback is handed on to the task
            // unchanged.
            ToolStepDecision toolStep = parentTask.CreateToolStepDecision(DisplayName, cb);

            return toolStep;
        }

        public override IList<ToolCategory> ToolCategories
        {
            get
            {
                // A new list holding one category is built on each read; both 2000 arguments are
                // passed to ToolCategory as given.
                List<ToolCategory> categories = new List<ToolCategory>();

                ToolCategory category = new ToolCategory("General", 2000, 2000);

                categories.Add(category);

                return categories;
            }
        }


        public override string ToString()
        {
            return "Decision";
        }

        /// <summary>
        /// The callback is never invoked, so no permission is checked.
        /// </summary>
        public override bool CheckActionPermission(Func<Guid, bool> cb)
        {
            return true;
        }

        public override string ModuleName
        {
            get
            {
                return "Decision.dll";
            }
        }
    }
}
