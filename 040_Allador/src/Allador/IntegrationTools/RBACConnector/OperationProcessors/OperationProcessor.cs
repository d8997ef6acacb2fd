/*
 * Base for connector operations that each build a Rollbase connection and read connection settings
 * when constructed. GetOperationProcessor picks the concrete subclass from an operation name and
 * reports whether it runs in batch mode. The caller then invokes PerformOperation and disposes the
 * processor, which disposes the connection. Subclasses share the connection, the parsed settings,
 * the lookup cache and the settable ProcessPhase.
 */
using System;
using System.Runtime.CompilerServices;
using RALVANO.IntegrationToolSDK;
using RALVANO.StrongTypes;
using Allador.IntegrationTools.RBACConnector.ExceptionTypes;
using Allador.IntegrationTools.RBACConnector.Helpers;
using Allador.IntegrationTools.RBACConnector.Enums;

namespace Allador.IntegrationTools.RBACConnector.OperationProcessors {
    public abstract class OperationProcessor : IDisposable {
        /// <summary>
        /// Holds one item of a batch: the entity, its id when known (nullable, so an item can lack
        /// one) and the error recorded for it.
        /// </summary>
        protected class BatchItem {
            public Entity Entity { get; set; }
            public long? EntityId { get; set; }
            public IntegrationError ErrorInfo { get; set; }
        }

        protected ConnectionProperties _connectionProperties;
        protected RollbaseConnection _rollbaseConnection;
        protected bool _sendEmptyValuesToServer;
        protected string _collation;
        protected string _stringCastType;
        protected INamespaceResolver _namespaceResolver;
        protected ProcessPhase _processPhase;

        /// <summary>
        /// Created per instance, so cached lookups are not shared between processors.
        /// </summary>
        protected RollbaseLookupCache _lookupCache = new RollbaseLookupCache();

        protected OperationProcessor(
            ConnectionProperties connectionProperties,
            INamespaceResolver namespaceResolver) {
            this._connectionProperties = connectionProperties;
            this._namespaceResolver = namespaceResolver;

            // Must run after _namespaceResolver is assigned, because ConnectToRollbase passes that
            // field to the RollbaseSession; moving this line up would pass null.
            this.ConnectToRollbase(connectionProperties);

            // Defaults to false and is parsed only when the field is non-empty; Convert.ToBoolean
            // throws FormatException for text other than "true" or "false" in any letter case.
            this._sendEmptyValuesToServer = false;
            string sendEmptyValuesToServer = connectionProperties.GetField("SendEmptyValuesToServer");
            
            if ( !String.IsNullOrEmpty(sendEmptyValuesToServer) ) {
                this._sendEmptyValuesToServer = Convert.ToBoolean(sendEmptyValuesToServer);
            }

            // Both values are stored as returned by GetField, without checks.
            this._collation = connectionProperties.GetField("UserCollation");
            this._stringCastType = connectionProperties.GetField("StringCastType");
        }

        /// <summary>
        /// Matching is exact and case-sensitive, so "CreateBatch" falls to the default case and
        /// throws. Each batch name returns the same class as its single form, with batchMode set to
        /// true; for example "updatebatch" gives an UpdateOperationProcessor and batchMode true.
        /// The "read" and "search" names have no batch form.
        /// </summary>
        public static OperationProcessor GetOperationProcessor(ConnectionProperties connectionProperties, INamespaceResolver namespaceResolver, string processOperationName, out bool batchMode)
        {
            switch ( processOperationName )
            {
            case "create":
                batchMode = false;
                return new CreateOperationProcessor(connectionProperties, namespaceResolver);
            case "createbatch":
                batchMode = true;
                return new CreateOperationProcessor(connectionProperties, namespaceResolver);
            case "read":
                batchMode = false;
                return new ReadOperationProcessor(connectionProperties, namespaceResolver);
            case "search":
                batchMode = false;
                return new SearchOperationProcessor(connectionProperties, namespaceResolver);
            case "update":
                batchMode = false;
                return new UpdateOperationProcessor(connectionProperties, namespaceResolver);
            case "updatebatch":
                batchMode = true;
                return new UpdateOperationProcessor(connectionProperties, namespaceResolver);
            case "delete":
                batchMode = false;
                return new DeleteOperationProcessor(connectionProperties, namespaceResolver);
            case "deletebatch":
                batchMode = true;
                return new DeleteOperationProcessor(connectionProperties, namespaceResolver);
            default:
                throw new ArgumentException("The ProcessOperationName passed to GetOperationProcessor was not recognised");
            }
        }

        abstract public void PerformOperation(
            string objectName,
            RequestObject requestObject,
            ResponseObject responseObject,
            string inputSchema,
            string outputSchema,
            string objectFriendlyName,
            ProcessOptions processOptions,
            OperationProcessorHelper operationProcessorHelper);

        private void ConnectToRollbase(ConnectionProperties connectionProperties) {
            string user = connectionProperties.GetEncryptedField("Username");
            string password = connectionProperties.GetEncryptedField("Password");
            string server = connectionProperties.GetField("ServerAddress");
            // UseHttps is required: Boolean.Parse throws on a null or unrecognised value.
            Boolean useHttps = Boolean.Parse(connectionProperties.GetField("UseHttps"));
            int customTimeOut = 0;
            // The timeout stays 0 when CustomTimeOut is missing or "false". When it is "True" and
            // CustomTimeOutMin is "15", customTimeOut becomes 15. A non-numeric minute value makes
            // int.Parse throw.
            if (connectionProperties.GetField("CustomTimeOut") != null && Boolean.Parse(connectionProperties.GetField("CustomTimeOut")))
            {
                customTimeOut = int.Parse(connectionProperties.GetField("CustomTimeOutMin"));
            }

            // connect to rollbase
            var rollbaseSession = new RollbaseSession(connectionProperties.GetField("GVarName"), _namespaceResolver);
            try {
                _rollbaseConnection = new Helpers.RollbaseConnection(server, user, password, useHttps, customTimeOut, rollbaseSession);
            }
            catch (Exception) {
                throw;
            }
        }

        #region IDisposable Members

        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Subclasses that override this must call the base method, or the connection is never
        /// disposed. The null check covers a connection that was never assigned.
        /// </summary>
        protected virtual void Dispose(bool disposing) {
            if (disposing && _rollbaseConnection != null) {
                _rollbaseConnection.Dispose();
            }
        }

        /// <summary>
        /// Holds the enum's default value until a caller assigns it.
        /// </summary>
        public ProcessPhase ProcessPhase {
            get { return _processPhase; }
            set { _processPhase = value; }
        }

        #endregion
    }
}
