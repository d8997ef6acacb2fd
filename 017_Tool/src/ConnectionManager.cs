/*
 * Keeps a list of connection records as one XML string in a field of a store entry. Every read
 * deserializes the whole field again, and every change reads the list, edits it in memory, then
 * serializes it back and saves the entry, so no list is held between calls. Id matching ignores
 * case, while name matching is exact.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using RALVANO.StrongTypes;

namespace Tool
{
   /// <summary>
   /// Reads and writes the tool's global connections, kept as XML in one field of the store
   /// entry; each change is saved at once.
   /// </summary>
   public class ConnectionManager
   {
      private const string ConnectionsField = "Connections";

      private readonly IStoreEntry _storeEntry;

      public ConnectionManager( IStoreEntry storeEntry )
      {
         _storeEntry = storeEntry;
      }

      public List<ToolConnectionInfo> GetConnections()
      {
         string xml;
         try
         {
            xml = (string)_storeEntry.GetField( ConnectionsField );
         }
         catch( FieldNotFoundException )
         {
            // A missing field reads as an empty list, so the first AddConnection works on an entry
            // without the field.
            return new List<ToolConnectionInfo>();
         }
         using( var reader = new StringReader( xml ) )
         {
            return (List<ToolConnectionInfo>)new XmlSerializer( typeof( List<ToolConnectionInfo> ) ).Deserialize( reader );
         }
      }

      public ToolConnectionInfo FindConnectioById( string id )
      {
         // Ordinal, case-insensitive: ids "Ab" and "aB" match.
         return GetConnections().FirstOrDefault( c => string.Equals( c.Id, id, StringComparison.OrdinalIgnoreCase ) );
      }

      public ToolConnectionInfo FindConnectionByName( string name )
      {
         // Exact, case-sensitive comparison, unlike the id lookups.
         return GetConnections().FirstOrDefault( c => c.Name == name );
      }

      public void AddConnection( ToolConnectionInfo connection )
      {
         var connections = GetConnections();
         connections.Add( connection );
         Save( connections );
      }

      public void UpdateConnection( ToolConnectionInfo connection )
      {
         var connections = GetConnections();
         // Only the first entry with a matching id is replaced.
         var index = connections.FindIndex( c => string.Equals( c.Id, connection.Id, StringComparison.OrdinalIgnoreCase ) );
         if( index < 0 )
         {
            throw new ArgumentException( string.Format( "Cannot find connection to update: {0}", connection.Id ) );
         }
         connections[index] = connection;
         Save( connections );
      }

      public void RemoveConnectionById( string id )
      {
         var connections = GetConnections();
         // An unknown id removes nothing and throws nothing, yet the entry is still saved.
         connections.RemoveAll( c => string.Equals( c.Id, id, StringComparison.OrdinalIgnoreCase ) );
         Save( connections );
      }

      private void Save( List<ToolConnectionInfo> connections )
      {
         using( var writer = new StringWriter() )
         {
            new XmlSerializer( typeof( List<ToolConnectionInfo> ) ).Serialize( writer, connections );
            // The field is set before SaveEntry so the saved entry holds the new XML.
            _storeEntry.SetField( ConnectionsField, writer.ToString() );
         }
         _storeEntry.SaveEntry();
      }
   }
}
