/*
 * Holds the conflicting import objects for a replace-confirmation dialog and reports the outcome
 * through Close. The constructor sorts the incoming objects into a fixed type order. OK closes
 * with true and leaves each object's choices as the user set them. Close marks every object
 * ForDoNothing and then closes with false.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using BPAClientServices.ViewModelBase.Commands;
using FennoRen.Bpa.BpaApi;


namespace BPAClientServices.Model
{
    public class ConfirmObjectReplace 
    {
        public ConfirmObjectReplace(IEnumerable<ObjectToReplace> objects, string folder)
        {
            CmdOK = CreateCommand(() =>
            {
                Close?.Invoke(true);
            });

            // This lambda reads ObjectsToReplace only when it runs, so assigning the collection
            // after the commands are created still works.
            CmdClose = CreateCommand(() =>
            {
                foreach (var @object in ObjectsToReplace)
                    @object.ForDoNothing = true;
                Close?.Invoke(false);
            });
            
            DestinationFolder = folder;
            ObjectsToReplace = new ObservableCollection<ObjectToReplace>(Sort(objects));
        }

        private IEnumerable<ObjectToReplace> GetSorted(IEnumerable<ObjectToReplace> objects, Func<ObjectToReplace, bool> comparer)
        {
            return objects.Where(comparer).OrderBy(o => o.Name);
        }

        /// <summary>
        /// Groups objects by type in this order: connection types, security info and security info
        /// groups, scripts, types, processes, programs, each sorted by name. Objects of any other
        /// type are dropped. For example, a Process "B" and a Script "A" come out as Script A, then
        /// Process B.
        /// </summary>
        private List<ObjectToReplace> Sort(IEnumerable<ObjectToReplace> objects)
        {
            var connType = GetSorted(objects, o => o.ItemType == ImportItemType.ConnectionType);
            var securityInfo = GetSorted(objects, o => o.ItemType == ImportItemType.SecurityInfo || o.ItemType == ImportItemType.SecurityInfoGroup);
            var script = GetSorted(objects, o => o.ItemType == ImportItemType.Script);
            var type = GetSorted(objects, o => o.ItemType == ImportItemType.Type);
            var process = GetSorted(objects, o => o.ItemType == ImportItemType.Process);
            var program = GetSorted(objects, o => o.ItemType == ImportItemType.Program);

            return connType.Concat(securityInfo).Concat(script).Concat(type).Concat(process).Concat(program).ToList();
        }

        public Action<bool> Close;

        public ICommand CmdOK { get; }

        public ICommand CmdClose { get; }

        /// <summary>
        /// True when at least one object is set either to create new or to replace.
        /// </summary>
        public bool ChangesRequired => ObjectsToReplace.Where(o => o.ForCreateNew || o.ForReplace).FirstOrDefault() != null;

        public string DestinationFolder { get; set; }

        public ObservableCollection<ObjectToReplace> ObjectsToReplace { get; set; }

        #region Helpers

        private static ICommand CreateCommand<T>(Action<T> cb)
        {
            return new RelayCommand<T>(cb, _ => true);
        }

        private static ICommand CreateCommand(Action cb)
        {
            return CreateCommand<object>(_ => cb());
        }

        #endregion
    }
}
