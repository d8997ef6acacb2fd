namespace BPAClientControl.BPAView.Controls
{
    /// <summary>Where the object browser is shown: docked in the process editor, or inside a
    /// legacy tool's step dialog.</summary>
    public enum BrowserMode
    {
        DockedBrowserMode,
        LegacyStepMode,
    }

    /// <summary>What a dragged browser node drops: the full text and its short form.</summary>
    internal class DragData
    {
        public DragData()
            : this(string.Empty, string.Empty)
        {
        }

        public DragData(string text, string shortText)
        {
            Text = text;
            ShortText = shortText;
        }

        public string Text { get; }
        public string ShortText { get; }
    }
}

namespace BPAClientControl.BPAView.Helpers
{
    public interface IFindResourceWrapper
    {
        object FindResource(string resourceName);
    }
}

namespace BPAClientControl.BPAViewModel.Components
{
    /// <summary>The client's own settings (the host's ClientConfig).</summary>
    public interface IClientConfig
    {
    }
}
