using System.ComponentModel;

namespace ElvoRia
{
    partial class WebViewControl : INotifyPropertyChanged
    {
    }
}
