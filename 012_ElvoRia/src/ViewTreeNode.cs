/*
 * Mirrors one NodeViewModel as a tree node. It copies the model's display name into Text and Name
 * and picks an icon by whether the model has a data source. It follows the model's events to
 * update Text, select itself or ask its owner for focus. OnRemove detaches the focus and select
 * handlers here and, recursively, in every node in Context.Items.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace ElvoRia
{
  public class ViewTreeNode : TreeNode
  {
    public readonly StructureControl Owner;

    public NodeViewModel ViewModel { get; }

    internal NodeContext Context { get; set; }

    private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      switch (e.PropertyName)
      {
        // Only Text follows later renames; Name keeps the construction-time value.
        case nameof(NodeViewModel.DisplayName):
          Text = ViewModel.DisplayName;
          break;
      }
    }

    private void RefreshImage()
    {
      if (ViewModel.HasDataSource)
      {
        SetImage(1);
      }
      else
      {
        SetImage(0);
      }
    }

    private void SetImage(int index)
    {
      // Setting both indices keeps the same icon whether or not the node is selected.
      ImageIndex = SelectedImageIndex = index;
    }

    public ViewTreeNode(StructureControl owner, NodeViewModel model)
    {
      if (model == null)
      {
        throw new ArgumentNullException("model");
      }

      Owner = owner;
      Text = model.DisplayName;
      Name = model.DisplayName;

      ViewModel = model;
      ViewModel.PropertyChanged += ViewModel_PropertyChanged;
      ViewModel.FocusRequested += ViewModel_FocusRequested;
      ViewModel.SelectRequested += ViewModel_SelectRequested;

      RefreshImage();
    }

    private void ViewModel_SelectRequested(object sender, EventArgs e)
    {
      // Needs the node to already be in a TreeView.
      TreeView.SelectedNode = this;
    }

    private void ViewModel_FocusRequested(object sender, EventArgs e)
    {
      Owner.RequestFocus();
    }

    public void OnRemove()
    {
      ViewModel.FocusRequested -= ViewModel_FocusRequested;
      ViewModel.SelectRequested -= ViewModel_SelectRequested;

      // Context must be assigned before this runs.
      foreach (var child in Context.Items)
      {
        child.OnRemove();
      }
    }

    public override string ToString()
    {
      return Text;
    }
  }
}
