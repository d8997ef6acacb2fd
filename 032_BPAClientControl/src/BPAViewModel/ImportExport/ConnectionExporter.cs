/*
 * Writes the selected connections into an XML file whose root element carries a version attribute.
 * The constructor keeps only the first connection-type item it is given. Selected walks that
 * root's children and their children, keeping only the connections marked selected. Export raises
 * OnEmptySet and returns false when nothing is selected; otherwise it appends each connection's
 * XML root and saves the file, returning true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using BPAClientServices.Model;

namespace BPAClientControl.BPAViewModel.ImportExport
{
    public class ConnectionExporter
    {
        public ConnectionExporter(IEnumerable<ConnectionTypeItem> connections, string version)
        {
            _version = version;
            // First throws InvalidOperationException if the sequence is empty, so at least one
            // root item must be passed.
            _root = connections.First();
        }

        public event EventHandler OnEmptySet;

        private readonly string _version;
        private readonly ConnectionTypeItem _root;

        private IEnumerable<ConnectionItem> Selected
        {
            get 
            {
                return _root.Children.SelectMany(connType => connType.Children, (connType, conn) => new { connType, conn })
                        .Where(a => a.conn.Selected)
                        .Select(a => a.conn as ConnectionItem);
            }
        }

        public bool Export(string path)
        {
            var selectedItems = (Selected.Count());
            if (selectedItems == 0) 
            {
                OnEmptySet?.Invoke(this, new EventArgs());
                return false;
            }

            var doc = XDocument.Parse("<Connections Version=\"" + _version + "\"></Connections>");

            foreach (var item in Selected) 
            {
                doc.Root.Add(item.Connection.Root);    
            }

            doc.Save(path, SaveOptions.None);
            return true;
        }
    }
}
