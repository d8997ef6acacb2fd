/*
 * A Stencil that, once loaded, adds a lock on moving symbols and installs a symbol filter.
 */
using Syncfusion.UI.Xaml.Diagram;
using Syncfusion.UI.Xaml.Diagram.Stencil;
using System.Windows;

namespace BPAClientControl.BPAView.Controls
{
    public class BPAStencil : Stencil
    {
        public BPAStencil()
        {
            Loaded += BPAStencil_Loaded;
        }

        private void BPAStencil_Loaded(object sender, RoutedEventArgs e)
        {
            // The OR keeps any constraints already set.
            Constraints |= StencilConstraints.LockSymbolsMoving;
            SelectedFilter = new SymbolFilterProvider()
            {
                SymbolFilter = this.FilterSymbols
            };
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
        }

        /// <summary>
        /// Accepts every symbol, so none are hidden.
        /// </summary>
        bool FilterSymbols(SymbolFilterProvider sender, object symbol)
        {
            return true;
        }
    }
}
