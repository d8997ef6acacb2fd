/*
 * Contract for a server status monitor entry. It holds an untyped Task object, a deletion mark, a
 * display name, window presentation settings, and busy and changed state. It raises
 * PropertyChanging and PropertyChanged notifications.
 */
using System.ComponentModel;
using System.Windows;

namespace BPAClientServices.Model
{
    public interface IServerStatusMonitorStatusInfo
    {
        bool MarkedForDeletion { get; set; }
        object Task { get; set; }
        string DisplayName { get; set; }
        string TitleDisplayName { get; }
        HorizontalAlignment TitleAlignment { get; }
        SizeToContent SizeToContent { get; }
        bool IsBusy { get; set; }
        WindowStyle WindowStyle { get; }
        ResizeMode ResizeMode { get; }
        bool HasChanged { get; set; }
        string BusyStage { get; set; }
        event PropertyChangedEventHandler PropertyChanged;
        event PropertyChangingEventHandler PropertyChanging;
    }
}
