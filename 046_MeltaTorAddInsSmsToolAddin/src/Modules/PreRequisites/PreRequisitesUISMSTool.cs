/*
 * A variant of the prerequisites page whose constructor runs the base setup and its own designer
 * setup, then replaces PreReqs with a new array holding the same controls in the same order.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using MeltaTor.Shared.Classes;



using MeltaTor.AddIns.SmsToolAddin.Modules.PreRequisites;
using MeltaTor.Shared.Controls;


namespace MeltaTor.AddIns.SmsToolAddin.Modules.PreRequisites
{
    public partial class PreRequisitesUISMSTool : PreRequisitesUI
    {
        public PreRequisitesUISMSTool()
            : base()
        {
            InitializeComponent();

            preRequisites.PreReqs = new List<PreRequisite>(preRequisites.PreReqs).ToArray();
        }
        #region Designer

        #endregion
    }
}
