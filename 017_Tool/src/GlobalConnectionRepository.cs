/*
 * Keeps tool connections (ToolConnectionInfo) in an injected store entry and serves as both the
 * connection repository and its header service. Every operation builds a new ConnectionManager
 * over InjectedStoreEntry, so no connection list is cached here, and InjectedStoreEntry and
 * InjectedConnectionDataFactory must be set before any call. Incoming entities carry a
 * ToolConnectionInfo as Details.Configuration, whose Id (a GUID string) and Name the header
 * methods read and write. Add and Update both reject blank names and names held by another id; Add
 * then refuses a known id, and Update refuses an unknown one. GetAll wraps each stored connection
 * into an entity through the factory under the one supported key scope.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using RALVANO.StrongTypes;
using RALVANO.StrongTypes.BpaApi;

namespace Tool
{
   /// <summary>
   ///   The global implementation of an <see cref = "IRalvanoToolGlobalConnectionRepository" />.
   /// </summary>
   public class GlobalConnectionRepository : IRalvanoToolGlobalConnectionRepository, IRalvanoToolConnectionHeaderService
   {
      public IStoreEntry InjectedStoreEntry { get; set; }
      public IRalvanoToolConnectionFactory InjectedConnectionDataFactory { get; set; }

      /// <summary>
      /// Returns this instance, since the class implements the header service itself.
      /// </summary>
      public IRalvanoToolConnectionHeaderService BasicDataService { get { return this; } }

      public void Delete(IRalvanoToolConnectionId connectionId)
      {
         var connectionManager = GetConnectionManager();
         connectionManager.RemoveConnectionById(connectionId.Key);
      }

      public bool Exists(IRalvanoToolConnectionId connectionId)
      {
         var connectionManager = GetConnectionManager();
         // True when a stored connection has the same Key; the id object itself is not compared.
         return connectionManager.FindConnectioById(connectionId.Key) != null;
      }

      public IEnumerable<IRalvanoToolConnectionEntity> GetAll()
      {
         // This is an iterator, so the manager is only created and the store only read when
         // enumeration starts, and again on each new enumeration.
         foreach (ToolConnectionInfo connectionEntity in GetConnectionManager().GetConnections())
         {
            yield return ToDataEntity(connectionEntity);
         }
      }

      public bool IsValidKeyFormat(string key)
      {
         System.Guid guidResult;
         // Any string Guid.TryParse accepts counts as valid, so braced, hyphenated and plain
         // 32-digit forms all pass.
         return System.Guid.TryParse(key, out guidResult);
      }

      public string GetKeyFromConfiguration(object configuration)
      {
         // A configuration of another type throws InvalidCastException here; the other three key
         // and name accessors cast the same way.
         var tconn = (ToolConnectionInfo)configuration;
         return tconn.Id;
      }

      public void SetKeyInConfiguration(object configuration, string key)
      {
         var tconn = (ToolConnectionInfo)configuration;
         tconn.Id = key;
      }

      public string GetDisplayNameFromConfiguration(object configuration)
      {
         var tconn = (ToolConnectionInfo)configuration;
         return tconn.Name;
      }

      public void SetDisplayNameInConfiguration(object configuration, string displayName)
      {
         var tconn = (ToolConnectionInfo)configuration;
         tconn.Name = displayName;
      }

      public IEnumerable<System.Guid> GetAllSupportedKeyScopes()
      {
         // Exactly one scope is returned, and ToDataEntity takes it with First.
         return new[] { System.Guid.Parse("{A031340C-3F9D-4FBD-8E33-3813B376D60B}") };
      }

      public void Add(IRalvanoToolConnectionEntity connectionData)
      {
         var connection = (ToolConnectionInfo)connectionData.Details.Configuration;

         // The new key is written before any check runs, so an Add that later throws still leaves
         // the generated Id on the caller's configuration.
         if (string.IsNullOrEmpty(GetKeyFromConfiguration(connectionData.Details.Configuration)))
         {
            var key = System.Guid.NewGuid().ToString();
            SetKeyInConfiguration(connectionData.Details.Configuration, key);
         }

         if (string.IsNullOrEmpty(connection.Name))
         {
            throw new System.ArgumentException("Name cannot be blank");
         }

         var connectionManager = GetConnectionManager();
         // A name match is allowed only when it belongs to the connection with the same Id; for
         // example, a stored "Main" with another Id rejects the new one.
         var existingConnection = connectionManager.FindConnectionByName(connectionData.Header.DisplayName);

         if (existingConnection != null && existingConnection.Id != connection.Id)
         {
            throw new System.ArgumentException(string.Format("Name is not unique: {0}", connectionData.Header.DisplayName));
         }

         // Any stored connection with the header's key rejects the add, so Add never replaces an
         // existing entry.
         if (connectionManager.FindConnectioById(connectionData.Header.Id.Key) != null)
         {
            throw new System.ArgumentException(string.Format("Connection ID is not unique: {0}", connectionData.Header));
         }

         connectionManager.AddConnection(connection);
      }

      public void Update(IRalvanoToolConnectionEntity connectionData)
      {
         ToolConnectionInfo connection = (ToolConnectionInfo)connectionData.Details.Configuration;

         if (string.IsNullOrEmpty(connection.Name))
         {
            throw new System.ArgumentException("Name cannot be blank");
         }

         var connectionManager = GetConnectionManager();
         var existingConnection = connectionManager.FindConnectionByName(connectionData.Header.DisplayName);

         if (existingConnection != null && existingConnection.Id != connection.Id)
         {
            // Here the exception message is just the display name, unlike the fuller message in
            // Add.
            throw new System.ArgumentException(string.Format("{0}", connectionData.Header.DisplayName));

         }

         // Update requires the id to exist already; it never creates a connection.
         if (connectionManager.FindConnectioById(connectionData.Header.Id.Key) == null)
         {
            throw new System.ArgumentException(string.Format("Cannot find connection to update: {0}", connectionData.Header));
         }

         connectionManager.UpdateConnection(connection);
      }

      /// <summary>
      /// Creates a new configuration.
      /// </summary>
      public object NewConfiguration()
      {
         // The new configuration has no Id yet; Add assigns a GUID when it is stored.
         return new ToolConnectionInfo();
      }

      public bool IsConfiguration(object obj)
      {
         return obj is ToolConnectionInfo;
      }

      /// <summary>
      /// Helper function to get the ConnectionManager.
      /// </summary>
      /// <returns>Configurable connection manager that is connected to store associated with this repository.</returns>
      private ConnectionManager GetConnectionManager()
      {
         // A new manager on every call, bound to whatever InjectedStoreEntry holds at that moment.
         return new ConnectionManager(InjectedStoreEntry);
      }

      private IRalvanoToolConnectionEntity ToDataEntity(ToolConnectionInfo connection)
      {
         XmlSerializer serializer = new XmlSerializer(typeof(ToolConnectionInfo));
         using (StringWriter sw = new StringWriter())
         {
            serializer.Serialize(sw, connection);
            sw.ToString();
         }
         // The stored connection object itself becomes the entity's configuration, with this
         // instance as its header service.
         return InjectedConnectionDataFactory.CreateEntity(GetAllSupportedKeyScopes().First(), connection, this);
      }
   }
}
