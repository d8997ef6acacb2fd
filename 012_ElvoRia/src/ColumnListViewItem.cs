/*
 * Mirrors a column view model as a list view entry: it takes its name and text from the model,
 * follows later name changes through PropertyChanged, and on a focus request asks the owning
 * control for focus, then selects itself alone and focuses its list view. OnRemove detaches the
 * focus handler.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace ElvoRia
{
    public class ColumnListViewItem : ListViewItem
    {
        public readonly NodeColumnsControl Owner;
        public readonly ColumnViewModel ViewModel;

        public ColumnListViewItem(
                NodeColumnsControl owner,
                ColumnViewModel config)
                : base(config.Name, Images.Column)
        {
            this.Owner = owner;
            this.ViewModel = config;

            // The base constructor sets only the text, so this also sets Name, which
            // ListView.Items uses as the item's key.
            this.RefreshName();

            this.ViewModel.PropertyChanged += this.ViewModel_PropertyChanged;
            this.ViewModel.FocusRequested += this.ViewModel_FocusRequested;
        }

        private void ViewModel_PropertyChanged(
            object sender,
            PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Name":
                    this.RefreshName();
                    break;
            }
        }

        private void RefreshName()
        {
            this.Name = this.ViewModel.Name;
            this.Text = this.ViewModel.Name;
        }

        private void ViewModel_FocusRequested(
            object sender,
            System.EventArgs e)
        {
            this.Owner.RequestFocus();

            // Clearing first makes this item the sole selection even when the list allows several.
            this.ListView.SelectedItems.Clear();
            this.Selected = true;
            this.ListView.Focus();
        }

        public void OnRemove()
        {
            this.ViewModel.FocusRequested -= this.ViewModel_FocusRequested;
        }

        internal class Images
        {
            /// <summary>
            /// Image index passed to the base constructor.
            /// </summary>
            public const int Column = 0;
        }
    }
}
