// Stand-in for the Syncfusion WPF diagram (process designer canvas, stencil, nodes, connectors,
// annotations, quick commands and menus) the admin client's process editor (032) uses. Compile
// stand-in only: the diagram is a plain WPF control with no drawing of its own, each property keeps
// its value, each event can be raised, and the collections are ordinary observable collections.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Syncfusion.Data.Extensions
{
    public static class DataExtensions
    {
        /// <summary>Runs the action on each item.</summary>
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (var item in source)
                action(item);
        }
    }
}

namespace Syncfusion.UI.Xaml.Diagram.Utility
{
    public static class DiagramUtility
    {
        /// <summary>The nearest visual ancestor of the given type, or null.</summary>
        public static T FindVisualParent<T>(this DependencyObject child) where T : DependencyObject
        {
            var parent = child == null ? null : System.Windows.Media.VisualTreeHelper.GetParent(child);
            while (parent != null && !(parent is T))
                parent = System.Windows.Media.VisualTreeHelper.GetParent(parent);
            return parent as T;
        }
    }
}

namespace Syncfusion.UI.Xaml.Diagram
{
    using Syncfusion.UI.Xaml.Diagram.Controls;

    [Flags]
    public enum Tool
    {
        None = 0,
        SingleSelect = 1,
        MultipleSelect = 2,
        ZoomPan = 4,
        ContinuesDraw = 8,
    }

    public enum ScrollLimit
    {
        Infinity,
        Diagram,
        Limited,
    }

    [Flags]
    public enum SnapToObject
    {
        None = 0,
        Left = 1,
        Right = 2,
        Top = 4,
        Bottom = 8,
        Center = 16,
        All = Left | Right | Top | Bottom | Center,
    }

    [Flags]
    public enum SnapConstraints
    {
        None = 0,
        ShowHorizontalLines = 1,
        ShowVerticalLines = 2,
        ShowLines = ShowHorizontalLines | ShowVerticalLines,
        SnapToHorizontalLines = 4,
        SnapToVerticalLines = 8,
        ShowHorizontalGroupLines = 16,
        ShowVerticalGroupLines = 32,
        Snapline = 64,
        All = ShowLines | SnapToHorizontalLines | SnapToVerticalLines | ShowHorizontalGroupLines | ShowVerticalGroupLines | Snapline,
    }

    [Flags]
    public enum SelectorConstraints
    {
        None = 0,
        Resizer = 1,
        Rotator = 2,
        QuickCommands = 4,
        Tooltip = 8,
        PivotThumb = 16,
        ConnectorSourceThumb = 32,
        ConnectorTargetThumb = 64,
        Default = Resizer | Rotator | QuickCommands | Tooltip | ConnectorSourceThumb | ConnectorTargetThumb,
        All = Default | PivotThumb,
    }

    [Flags]
    public enum NodeConstraints
    {
        None = 0,
        Selectable = 1,
        Draggable = 2,
        Resizable = 4,
        InConnect = 8,
        OutConnect = 16,
        Connectable = InConnect | OutConnect,
        Default = Selectable | Draggable | Resizable | Connectable,
    }

    [Flags]
    public enum StencilConstraints
    {
        None = 0,
        LockSymbolsMoving = 1,
        Default = None,
    }

    public enum ContentEditorMode
    {
        View,
        Edit,
    }

    public enum AnnotationInteractionState
    {
        None,
        Dragging,
        Dragged,
        TextEditingStarted,
        TextEditingEnded,
    }

    public enum QuickCommandVisibilityMode
    {
        Node,
        Connector,
        All,
    }

    /// <summary>A diagram element that can be selected.</summary>
    public interface IGroupable
    {
        bool IsSelected { get; set; }
    }

    public interface INode : IGroupable
    {
        object ID { get; set; }
        object Content { get; set; }
        double OffsetX { get; set; }
        double OffsetY { get; set; }
        double UnitWidth { get; set; }
        double UnitHeight { get; set; }
        object Annotations { get; set; }
    }

    public interface IConnector : IGroupable
    {
        object ID { get; set; }
        object SourceNodeID { get; set; }
        object TargetNodeID { get; set; }
        object SourceNode { get; set; }
        object TargetNode { get; set; }
        object Annotations { get; set; }
    }

    /// <summary>Properties keep their values and raise PropertyChanged.</summary>
    public abstract class DiagramObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string name = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }

    public class NodeViewModel : DiagramObject, INode
    {
        private object _content;
        private bool _isSelected;
        private double _offsetX;
        private double _offsetY;

        public NodeViewModel()
        {
        }

        public NodeViewModel(Rect bounds, object content)
        {
            _offsetX = bounds.X;
            _offsetY = bounds.Y;
            UnitWidth = bounds.Width;
            UnitHeight = bounds.Height;
            _content = content;
        }

        public object ID { get; set; }
        public object Key { get; set; }
        public object Annotations { get; set; }
        public object Ports { get; set; }
        public object Shape { get; set; }
        public Style ShapeStyle { get; set; }
        public DataTemplate ContentTemplate { get; set; }
        public double UnitWidth { get; set; }
        public double UnitHeight { get; set; }
        public NodeConstraints Constraints { get; set; } = NodeConstraints.Default;

        public object Content
        {
            get => _content;
            set { _content = value; OnPropertyChanged(); }
        }

        public double OffsetX
        {
            get => _offsetX;
            set { _offsetX = value; OnPropertyChanged(); }
        }

        public double OffsetY
        {
            get => _offsetY;
            set { _offsetY = value; OnPropertyChanged(); }
        }

        public bool IsSelected
        {
            get => _isSelected;
            set { _isSelected = value; OnPropertyChanged(); }
        }
    }

    public class ConnectorViewModel : DiagramObject, IConnector
    {
        private bool _isSelected;

        public object ID { get; set; }
        public object SourceNodeID { get; set; }
        public object TargetNodeID { get; set; }
        public object SourceNode { get; set; }
        public object TargetNode { get; set; }
        public object Annotations { get; set; }
        public Style ConnectorGeometryStyle { get; set; }
        public Style TargetDecoratorStyle { get; set; }
        public object TargetDecorator { get; set; }
        public object Segments { get; set; }

        public bool IsSelected
        {
            get => _isSelected;
            set { _isSelected = value; OnPropertyChanged(); }
        }
    }

    /// <summary>Annotation of a node or connector: its view and edit templates and layout.</summary>
    public class AnnotationEditorViewModel : DiagramObject
    {
        private object _content;

        public object Content
        {
            get => _content;
            set { _content = value; OnPropertyChanged(); }
        }

        public DataTemplate ViewTemplate { get; set; }
        public DataTemplate EditTemplate { get; set; }
        public bool ReadOnly { get; set; }
        public TextWrapping WrapText { get; set; }
        public VerticalAlignment VerticalAlignment { get; set; }
        public HorizontalAlignment HorizontalAlignment { get; set; }
        public ContentEditorMode Mode { get; set; }
        public Point Offset { get; set; }
        public Thickness Margin { get; set; }
        public double UnitWidth { get; set; }
        public double UnitHeight { get; set; }
    }

    public class TextAnnotationViewModel : AnnotationEditorViewModel
    {
        private string _text;

        public string Text
        {
            get => _text;
            set { _text = value; OnPropertyChanged(); }
        }

        public FontFamily FontFamily { get; set; } = new FontFamily("Segoe UI");
        public FontStyle FontStyle { get; set; } = FontStyles.Normal;
        public FontWeight FontWeight { get; set; } = FontWeights.Normal;
        public double FontSize { get; set; } = 12;
    }

    public class QuickCommandViewModel : DiagramObject
    {
        public object Shape { get; set; }
        public Style ShapeStyle { get; set; }
        public object Content { get; set; }
        public double OffsetX { get; set; }
        public double OffsetY { get; set; }
        public Thickness Margin { get; set; }
        public Point Pivot { get; set; }
        public DataTemplate ContentTemplate { get; set; }
        public Point Displacement { get; set; }
        public HorizontalAlignment HorizontalAlignment { get; set; }
        public VerticalAlignment VerticalAlignment { get; set; }
        public double Length { get; set; }
        public QuickCommandVisibilityMode VisibilityMode { get; set; }
        public ICommand Command { get; set; }
    }

    public class QuickCommandCollection : ObservableCollection<QuickCommandViewModel>
    {
    }

    /// <summary>The current selection of the diagram: its nodes and quick commands.</summary>
    public class SelectorViewModel : DiagramObject
    {
        public SelectorConstraints SelectorConstraints { get; set; } = SelectorConstraints.Default;
        public object Commands { get; set; } = new QuickCommandCollection();
        public IEnumerable Nodes { get; set; } = new ObservableCollection<INode>();
        public IEnumerable Connectors { get; set; } = new ObservableCollection<IConnector>();
    }

    public class PageSettings
    {
        public Brush PageBorderBrush { get; set; }
        public Brush PageBackground { get; set; }
    }

    public class ScrollSettings
    {
        public ScrollLimit ScrollLimit { get; set; }
        public double MinZoom { get; set; } = 0.3;
        public double MaxZoom { get; set; } = 3;
    }

    public class SnapSettings
    {
        public SnapToObject SnapToObject { get; set; }
        public SnapConstraints SnapConstraints { get; set; }
    }

    /// <summary>Current view port of the diagram.</summary>
    public class ScrollChanged
    {
        public double CurrentZoom { get; set; } = 1;
    }

    public class AnnotationChangedEventArgs
    {
        public AnnotationInteractionState AnnotationInteractionState { get; set; }
    }

    public class DiagramEventArgs : EventArgs
    {
        public object Item { get; set; }
    }

    public class ChangeEventArgs<T, TArgs> : DiagramEventArgs
    {
        public TArgs OldValue { get; set; }
        public TArgs NewValue { get; set; }
    }

    public delegate void DiagramChangedEventHandler<T, TArgs>(object sender, ChangeEventArgs<T, TArgs> args);

    /// <summary>The diagram's built-in commands.</summary>
    public class GraphCommands
    {
        public ICommand Zoom { get; set; } = new RoutedCommand("Zoom", typeof(GraphCommands));
        public ICommand AlignTop { get; set; } = new RoutedCommand("AlignTop", typeof(GraphCommands));
        public ICommand AlignLeft { get; set; } = new RoutedCommand("AlignLeft", typeof(GraphCommands));
        public ICommand Copy { get; set; } = ApplicationCommands.Copy;
        public ICommand Cut { get; set; } = ApplicationCommands.Cut;
        public ICommand Paste { get; set; } = ApplicationCommands.Paste;
        public ICommand Duplicate { get; set; } = new RoutedCommand("Duplicate", typeof(GraphCommands));
    }

    public interface IGraphInfo
    {
        GraphCommands Commands { get; }
        Point GetCurrentPosition(DragEventArgs e);
        event DiagramChangedEventHandler<object, ScrollChanged> ViewPortChangedEvent;
        event DiagramChangedEventHandler<object, AnnotationChangedEventArgs> AnnotationChanged;
    }

    /// <summary>A keyboard gesture bound to a diagram command.</summary>
    public class GestureCommand
    {
        public ICommand Command { get; set; }
        public KeyGesture Gesture { get; set; }
    }

    public class CommandManager
    {
        public ObservableCollection<GestureCommand> Commands { get; } = new ObservableCollection<GestureCommand>();
    }

    /// <summary>The diagram as a plain control holding its nodes, connectors, selection and
    /// settings. Dropped positions are taken relative to the control.</summary>
    public class SfDiagram : Control, INotifyPropertyChanged, IGraphInfo
    {
        public SfDiagram()
        {
            var graph = new GraphCommands();
            Commands = graph;
            // These gesture commands get no key gesture, so no keystroke runs them in this stub,
            // unlike Syncfusion's diagram, which binds keyboard shortcuts to its default gesture
            // commands.
            foreach (var command in new[] { graph.Copy, graph.Cut, graph.Paste, graph.Duplicate })
                CommandManager.Commands.Add(new GestureCommand { Command = command });
            var svm = (QuickCommandCollection)SelectedItems.Commands;
            for (int i = 0; i < 3; i++)
                svm.Add(new QuickCommandViewModel());
        }

        public Tool Tool { get; set; }
        public PageSettings PageSettings { get; set; } = new PageSettings();
        public DiagramMenu Menu { get; set; }
        public ScrollSettings ScrollSettings { get; set; } = new ScrollSettings();
        public SnapSettings SnapSettings { get; set; } = new SnapSettings();
        public SelectorViewModel SelectedItems { get; set; } = new SelectorViewModel();
        public static readonly DependencyProperty NodesProperty =
            DependencyProperty.Register(nameof(Nodes), typeof(object), typeof(SfDiagram));

        public static readonly DependencyProperty ConnectorsProperty =
            DependencyProperty.Register(nameof(Connectors), typeof(object), typeof(SfDiagram));

        /// <summary>
        /// Setting Nodes or Connectors only stores the value: this stub draws nothing and never
        /// fills SelectedItems, unlike Syncfusion's diagram, which renders each item and tracks
        /// what is selected.
        /// </summary>
        public object Nodes
        {
            get => GetValue(NodesProperty);
            set => SetValue(NodesProperty, value);
        }

        public object Connectors
        {
            get => GetValue(ConnectorsProperty);
            set => SetValue(ConnectorsProperty, value);
        }
        public new CommandManager CommandManager { get; } = new CommandManager();
        public IGraphInfo Info => this;
        public GraphCommands Commands { get; }

        public Point GetCurrentPosition(DragEventArgs e) => e.GetPosition(this);

        /// <summary>
        /// The diagram never raises these two events itself, unlike Syncfusion's diagram, which
        /// raises them when the view is scrolled or zoomed and when an annotation is dragged or
        /// edited; here only the Raise methods below fire them.
        /// </summary>
        public event DiagramChangedEventHandler<object, ScrollChanged> ViewPortChangedEvent;
        public event DiagramChangedEventHandler<object, AnnotationChangedEventArgs> AnnotationChanged;
        public event PropertyChangedEventHandler PropertyChanged;

        public void RaiseViewPortChanged(ScrollChanged value) =>
            ViewPortChangedEvent?.Invoke(this, new ChangeEventArgs<object, ScrollChanged> { NewValue = value });

        public void RaiseAnnotationChanged(object item, AnnotationChangedEventArgs value) =>
            AnnotationChanged?.Invoke(this, new ChangeEventArgs<object, AnnotationChangedEventArgs> { Item = item, NewValue = value });

        protected void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}

namespace Syncfusion.UI.Xaml.Diagram.Controls
{
    using Syncfusion.UI.Xaml.Diagram;

    public class DiagramMenuItem
    {
        public object Content { get; set; }
        public ICommand Command { get; set; }
        public object CommandParameter { get; set; }
        public bool IsCheckable { get; set; }
        public bool IsChecked { get; set; }
        public ObservableCollection<DiagramMenuItem> Items { get; set; } = new ObservableCollection<DiagramMenuItem>();
    }

    public class DiagramMenu
    {
        public ObservableCollection<DiagramMenuItem> MenuItems { get; set; } = new ObservableCollection<DiagramMenuItem>();
    }

    /// <summary>The in-place editor of an annotation.</summary>
    public class AnnotationEditor : ContentControl
    {
        public ContentEditorMode Mode { get; set; }
    }
}

namespace Syncfusion.UI.Xaml.Diagram.Stencil
{
    using Syncfusion.UI.Xaml.Diagram;

    public delegate bool SymbolFilterDelegate(SymbolFilterProvider sender, object symbol);

    public class SymbolFilterProvider
    {
        public string Content { get; set; }
        public SymbolFilterDelegate SymbolFilter { get; set; }
    }

    /// <summary>The symbol palette as a plain items control.</summary>
    public class Stencil : ItemsControl
    {
        public StencilConstraints Constraints { get; set; }
        public SymbolFilterProvider SelectedFilter { get; set; }
        public object SymbolSource { get; set; }
    }
}
