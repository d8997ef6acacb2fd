/*
 * User control showing a picture box above a short white status label on a light blue background,
 * with all of its layout built by the designer code.
 */
using System;
using System.Windows.Forms;
using TaskCentre_Installer_Console.Helpers;

namespace TaskCentre_Installer_Console.Controls
{
    public partial class InstallationStatusIndicator : UserControl
    {
        public InstallationStatusIndicator()
        {
            InitializeComponent();
        }

        public delegate EventHandler OnItemClick();

        public ComponentState ComponentState
        {
            set
            {
            }
        }
    }
}
