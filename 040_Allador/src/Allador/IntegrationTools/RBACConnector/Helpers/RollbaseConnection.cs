/*
 * Wraps a remote SOAP web-service client for record and metadata operations, logging in lazily and
 * logging in again when the server reports an expired or invalid session. Almost every public
 * method hands a lambda over the shared `_client` and `_sessionId` to `HandleReconnect`.
 * `HandleReconnect` creates the client through `Connect` on first use and retries after
 * login-related faults. `QueryEntities` builds on these wrappers: it selects matching ids, loads
 * each record by name and/or id, and copies the requested fields into `Entity` objects. Where a
 * download folder is given, it also writes attachment fields to disk.
 */
using Allador.IntegrationTools.RBACConnector.Enums;
using Allador.IntegrationTools.RBACConnector.RollbaseApi;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.ServiceModel;
using System.IO;
using System.Xml.Serialization;
using Microsoft.Win32;

namespace Allador.IntegrationTools.RBACConnector.Helpers
{
    public class RollbaseConnection : IDisposable
    {
        #region Variables
        /// <summary>
        /// Null until the first wrapped call; `Connect` replaces it with a new client each time it
        /// runs, including every forced re-login.
        /// </summary>
        private WebServicesClient _client;
        private string _serverUrl;
        private NetworkCredential _credential;
        /// <summary>
        /// Chooses transport-level security for the binding in `Connect`; when false, messages are
        /// sent with no binding security.
        /// </summary>
        private bool _useHttps;
        /// <summary>
        /// Send timeout in minutes; 0 means the value is read from the registry in `Connect`
        /// instead.
        /// </summary>
        private int _timeOut;
        /// <summary>
        /// Token passed as the first argument of every service call; filled from `Session` or by
        /// logging in during `Connect`.
        /// </summary>
        private string _sessionId;
        /// <summary>
        /// Optional session holder that can be shared between connections so that one login token
        /// is reused and updated in one place.
        /// </summary>
        private RollbaseSession _session;
        private bool disposed;
        #endregion
        #region Constructors
        /// <summary>
        /// No network call happens here; the connection and login are deferred until the first
        /// wrapped call reaches `HandleReconnect`.
        /// </summary>
        public RollbaseConnection(string serverAddress, string username, string password, bool useHttps = false, int timeOut = 0, RollbaseSession session = null)
        {
            _serverUrl = serverAddress;
            _credential = new NetworkCredential(username, password);
            _useHttps = useHttps;
            _session = session;
            _timeOut = timeOut;
        }
        #endregion
        #region Properties
        /// <summary>
        /// `Connect` reads `Session.SessionId` only when it runs, so a session assigned after the
        /// first call is picked up only on the next forced re-login.
        /// </summary>
        public RollbaseSession Session
        {
            get { return _session; }
            set { _session = value; }
        }
        #endregion
        #region Methods
        /// <summary>
        /// An iterator: nothing runs, not even the id query, until the caller enumerates the
        /// result, so service faults and file errors surface during enumeration. Each yielded
        /// entity costs one or two `GetRecord` calls, plus one `GetBinaryData` call per non-empty
        /// attachment field.
        /// </summary>
        public IEnumerable<Entity> QueryEntities(string entityName, IEnumerable<RollbaseField> requiredFields, RollbaseCriteria criteria, OperationProcessorHelper operationProcessorHelper, string downloadPath = null, bool readById = false)
        {
            StringArr2D result = null;
            if (!readById)
            {
                // Only the id column of each matching row is selected here; the field values
                // themselves are loaded record by record further down.
                var query = String.Format("SELECT id FROM {1} {2}", requiredFields.ToIdColumnListString(), entityName, criteria.ToSqlCriteria());
                // `int.MaxValue` is passed as the row limit so that no row count is imposed by
                // this side.
                result = SelectQuery(query, int.MaxValue);
            }
            else
            {
                // With `readById`, the query is skipped and a one-row, one-column result is built
                // by hand, so the loop below treats the criteria's id exactly like a queried row.
                result = new StringArr2D();
                result.arr = new StringArr[] { new StringArr() };
                result.arr[0].arr = new string[1];
                result.arr[0].arr[0] = criteria.GetIdValue();
            }
            // Stays empty unless a download folder is given and exists, in which case no field is
            // treated as an attachment and file values pass through as plain text.
            var attachmentFieldNames = new HashSet<string>();
            if (!String.IsNullOrEmpty(downloadPath) && Directory.Exists(downloadPath))
            {
                DataObjectDefType dataObjectDefType;
                // The object definition arrives as an XML string and is deserialized into
                // `DataObjectDefType` just to learn which fields hold files.
                using (var stringReader = new StringReader(GetObjectDef(entityName)))
                {
                    var serializer = new XmlSerializer(typeof(DataObjectDefType));
                    dataObjectDefType = (DataObjectDefType)serializer.Deserialize(stringReader);
                }

                foreach (var field in dataObjectDefType.DataFieldDefs)
                {
                    // A field whose `dataName` is `"FieldFile"` is a file field; its `fieldName`
                    // is what the required-field names are matched against below.
                    if (field.dataName.Equals("FieldFile"))
                    {
                        attachmentFieldNames.Add(field.fieldName);
                    }
                }
            }
            foreach (var row in result.arr)
            {
                var entity = new Entity(entityName);
                // The first column of each row holds the record id used for all later per-record
                // calls.
                var id = row.arr[0];
                DataObj entityDataObjectName = null;
                DataObj entityDataObjectId = null;
                try
                {
                    // `ReturnMode` is a flag set: with both `Names` and `Ids`, the record is
                    // fetched twice, once with display values and once with id values.
                    if (operationProcessorHelper.ReturnMode.HasFlag(ReturnMode.Names))
                    {
                        entityDataObjectName = GetRecord(entityName, id, false);
                    }
                    if (operationProcessorHelper.ReturnMode.HasFlag(ReturnMode.Ids))
                    {
                        entityDataObjectId = GetRecord(entityName, id, true);
                    }
                }
                catch
                {
                    throw;
                }              
                foreach (var rf in requiredFields)
                {
                    // The service-side field name falls back to `FieldName` when no
                    // `RollbaseFieldName` is mapped; the entity is always keyed by `FieldName`.
                    var rfFieldName = rf.RollbaseFieldName != null ? rf.RollbaseFieldName : rf.FieldName;
                    DataField field = null;
                    // The postfix decides which copy of the record supplies the value. `"id"`
                    // reads only the id-valued copy. `"name"` or `"code"` read only the
                    // name-valued copy. Any other postfix prefers the name copy and falls back to
                    // the id copy when `Names` is not requested. If the needed copy was not
                    // fetched, the field stays null and is skipped.
                    if (rf.RollbaseFieldPostfix == "id")
                    {
                        if (operationProcessorHelper.ReturnMode.HasFlag(ReturnMode.Ids))
                        {
                            field = entityDataObjectId.fields.FirstOrDefault(f => f.name == rfFieldName);
                        }
                    }
                    else if (rf.RollbaseFieldPostfix == "name" || rf.RollbaseFieldPostfix == "code")
                    {
                        if (operationProcessorHelper.ReturnMode.HasFlag(ReturnMode.Names))
                        {
                            field = entityDataObjectName.fields.FirstOrDefault(f => f.name == rfFieldName);
                        }
                    }
                    else
                    {
                        if (operationProcessorHelper.ReturnMode.HasFlag(ReturnMode.Names))
                        {
                            field = entityDataObjectName.fields.FirstOrDefault(f => f.name == rfFieldName);
                        }
                        else
                        {
                            field = entityDataObjectId.fields.FirstOrDefault(f => f.name == rfFieldName);
                        }
                    }
                    // Fields that are missing or have an empty value are not set on the entity at
                    // all, so callers see them as absent rather than empty.
                    if (field != null && !String.IsNullOrEmpty(field.value) )
                    {
                        if (attachmentFieldNames.Contains(rfFieldName))
                        {
                            // The string id is converted to a 32-bit integer for this call, so an
                            // id above `int.MaxValue` throws an `OverflowException` here.
                            var binaryData = GetBinaryData(Convert.ToInt32(id), rfFieldName);
                            byte[] file = binaryData.arr;
                            // Only the last path segment of the server's stored value is kept. For
                            // example, download folder `C:\out` and value `docs\a.pdf` give file
                            // name `a.pdf` and target `C:\out\a.pdf`.
                            var fileName = Path.GetFileName(field.value);
                            var filePath = Path.Combine(downloadPath, fileName);
                            // The folder is normalized to end in exactly one separator. This way
                            // the prefix test rejects a sibling such as `C:\out2\x`, which a bare
                            // `C:\out` prefix would accept.
                            var downloadFolder = Path.GetFullPath(downloadPath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                            // Empty, `.` and `..` names, and any target that resolves outside the
                            // download folder, abort the whole enumeration with an exception
                            // instead of writing the file.
                            if (String.IsNullOrEmpty(fileName) || fileName == "." || fileName == ".." || !Path.GetFullPath(filePath).StartsWith(downloadFolder, StringComparison.OrdinalIgnoreCase))
                            {
                                throw new InvalidOperationException(String.Format("The attachment file name '{0}' is not valid.", field.value));
                            }
                            // The value stored on the entity becomes the local file path instead
                            // of the server's file name.
                            field.value = filePath;
                            // `FileMode.Create` overwrites an existing file of the same name, so
                            // two records with equally named attachments leave only the last one
                            // on disk.
                            using (var binWriter = new BinaryWriter(File.Open(field.value, FileMode.Create)))
                            {
                                binWriter.Write(file);
                                binWriter.Flush();
                                binWriter.Close();
                            }
                        }
                        entity.Fields.SetField(rf.FieldName, field.value);
                    }
                }
                yield return entity;
            }

        }
        /// <summary>
        /// Each public wrapper from here on forwards its arguments plus the current session token
        /// to the same-named service operation, wrapped in `HandleReconnect`. As a result, every
        /// call gets lazy connection and re-login on session faults, and other faults reach the
        /// caller unchanged.
        /// </summary>
        public void Delete(long id)
        {
            HandleReconnect(()=> _client.delete(_sessionId, id));
        }
        public long Create(string objectDefName, DataFieldArr arr, bool useIds)
        {
            return HandleReconnect(() => _client.create(_sessionId, objectDefName, arr, useIds));
        }
        public void Update(long id, DataFieldArr arr, bool useIds)
        {
            HandleReconnect(() => _client.update(_sessionId, id, arr, useIds));
        }
        /// <summary>
        /// Goes through `HandleReconnect` like the rest, so if the session has already expired the
        /// wrapper logs in again before the logout call is retried.
        /// </summary>
        public void Logout()
        {
            HandleReconnect(() => _client.logout(_sessionId));
        }
        public DataObjArr GetPage(string viewId, string filterName, string filterValue, int startRow, int rowsPerPage, bool useIds)
        {
            return HandleReconnect(() => _client.getPage(_sessionId, viewId, filterName, filterValue, startRow, rowsPerPage, useIds));
        }
        public int GetCount(string viewId, string filterName, string filterValue)
        {
            return HandleReconnect(() => _client.getCount(_sessionId, viewId, filterName, filterValue));
        }
        public string GetApplicationDef(string appId)
        {
            return HandleReconnect(() => _client.getApplicationDef(_sessionId, appId));
        }
        public string CreateApplicationDef(string xmlString)
        {
            return HandleReconnect(() => _client.createApplicationDef(_sessionId, xmlString));
        }
        public string GetObjectDef(string objectDefName)
        {
            return HandleReconnect(() => _client.getObjectDef(_sessionId, objectDefName));
        }
        public string GetCodeById(string objectDefName, string fieldName, long id)
        {
            return HandleReconnect(() => _client.getCodeById(_sessionId, objectDefName, fieldName, id));
        }
        public string CreateRecord(string objDefName, DataFieldArr arr, bool useIds)
        {
            return HandleReconnect(() => _client.createRecord(_sessionId, objDefName, arr, useIds));
        }
        public LongArr CreateArr(DataObjArr arr, bool useIds)
        {
            return HandleReconnect(() => _client.createArr(_sessionId, arr, useIds));
        }
        public StringArr CreateArr2(DataObjArr arr, bool useIds)
        {
            return HandleReconnect(() => _client.createArr2(_sessionId, arr, useIds));
        }
        public LongArr CreateArrNoAudit(DataObjArr arr, bool useIds)
        {
            return HandleReconnect(() => _client.createArrNoAudit(_sessionId, arr, useIds));
        }
        public long CreateCustomer(DataFieldArr arr, bool useIds)
        {
            return HandleReconnect(() => _client.createCustomer(_sessionId, arr, useIds));
        }
        public void UpdateRecord(string objectDefName, string uid, DataFieldArr arr, bool useIds)
        {
            HandleReconnect(() => _client.updateRecord(_sessionId, objectDefName, uid, arr, useIds));
        }
        public void UpdateArr(DataObjArr arr, bool useIds)
        {
            HandleReconnect(() => _client.updateArr(_sessionId, arr, useIds));
        }
        public void UpdateArrNoAudit(DataObjArr arr, bool useIds)
        {
            HandleReconnect(() => _client.updateArrNoAudit(_sessionId, arr, useIds));
        }
        public void UpdateCustomer(long id, DataFieldArr arr, bool useIds)
        {
            HandleReconnect(() => _client.updateCustomer(_sessionId, id, arr, useIds));
        }
        public void SetDataField(long id, DataField df, bool useIds)
        {
            HandleReconnect(() => _client.setDataField(_sessionId, id, df, useIds));
        }
        public void SetBinaryData(long id, string fieldName, string contentType, string suggestedFileName, ByteArr binData)
        {
            HandleReconnect(() => _client.setBinaryData(_sessionId, id, fieldName, contentType, suggestedFileName, binData));
        }
        public void SetRelationships(long id, string relName, LongArr arr)
        {
            HandleReconnect(() => _client.setRelationships(_sessionId, id, relName, arr));
        }
        public string UpdateApplicationDef(string xmlString)
        {
            return HandleReconnect(() => _client.updateApplicationDef(_sessionId, xmlString));
        }
        public string DeleteApplicationDef(string appId)
        {
            return HandleReconnect(() => _client.deleteApplicationDef(_sessionId, appId));
        }
        public string CreateObjectDef(string xmlString)
        {
            return HandleReconnect(() => _client.createObjectDef(_sessionId, xmlString));
        }
        public string UpdateObjectDef(string xmlString)
        {
            return HandleReconnect(() => _client.updateObjectDef(_sessionId, xmlString));
        }
        public string DeleteObjectDef(string objectDefName)
        {
            return HandleReconnect(() => _client.deleteObjectDef(_sessionId, objectDefName));
        }
        public string GetFieldDef(string objectDefName, string fieldDefName)
        {
            return HandleReconnect(() => _client.getFieldDef(_sessionId, objectDefName, fieldDefName));
        }
        public string CreateFieldDef(string xmlString)
        {
            return HandleReconnect(() => _client.createFieldDef(_sessionId, xmlString));
        }
        public string UpdateFieldDef(string xmlString)
        {
            return HandleReconnect(() => _client.updateFieldDef(_sessionId, xmlString));
        }
        public string DeleteFieldDef(string objectDefName, string fieldName)
        {
            return HandleReconnect(() => _client.deleteFieldDef(_sessionId, objectDefName, fieldName));
        }
        public string GetRelationshipDef(string relName)
        {
            return HandleReconnect(() => _client.getRelationshipDef(_sessionId, relName));
        }
        public string CreateRelationshipDef(string xmlString)
        {
            return HandleReconnect(() => _client.createRelationshipDef(_sessionId, xmlString));
        }
        public string UpdateRelationshipDef(string xmlString)
        {
            return HandleReconnect(() => _client.updateRelationshipDef(_sessionId, xmlString));
        }
        public string DeleteRelationshipDef(string relName)
        {
            return HandleReconnect(() => _client.deleteRelationshipDef(_sessionId, relName));
        }
        public LongArr TextSearch(string query, string objectDefName)
        {
            return HandleReconnect(() => _client.textSearch(_sessionId, query, objectDefName));
        }
        public LongArr DetailedSearch(string query, string objectDefName, SearchFilterArr filterArr, string joinType, string expression)
        {
            return HandleReconnect(() => _client.detailedSearch(_sessionId, query, objectDefName, filterArr, joinType, expression));
        }
        public DataObj GetDataObj(long id, bool useIds)
        {
            return HandleReconnect(() => _client.getDataObj(_sessionId, id, useIds));
        }
        public void DeleteRecord(string objectDefName, string uid)
        {
            HandleReconnect(() => _client.deleteRecord(_sessionId, objectDefName, uid));
        }
        public void DeleteArr(LongArr ids)
        {
            HandleReconnect(() => _client.deleteArr(_sessionId, ids));
        }
        public void DeleteArrNoAudit(LongArr ids)
        {
            HandleReconnect(() => _client.deleteArrNoAudit(_sessionId, ids));
        }
        public void ClearDataObjectCache()
        {
            HandleReconnect(() => _client.clearDataObjectCache(_sessionId));
        }
        public string BulkCreate(string mapId, bool sync, string csvString)
        {
            return HandleReconnect(() => _client.bulkCreate(_sessionId, mapId, sync, csvString));
        }
        public string BulkUpdate(string mapId, long uniqueFieldId, long uniqueCombinationId, bool sync, string csvString)
        {
            return HandleReconnect(() => _client.bulkUpdate(_sessionId, mapId, uniqueFieldId, uniqueCombinationId, sync, csvString));
        }
        public string BulkCreateUpdate(string mapId, long uniqueFieldId, long uniqueCombinationId, bool sync, string csvString)
        {
            return HandleReconnect(() => _client.bulkCreateUpdate(_sessionId, mapId, uniqueFieldId, uniqueCombinationId, sync, csvString));
        }
        public LongArr GetUpdated(DateTime from, DateTime till, string objectDefName)
        {
            return HandleReconnect(() => _client.getUpdated(_sessionId, from, till, objectDefName));
        }
        /// <summary>
        /// Used by `QueryEntities` for the id query; the result is a table of rows, each an array
        /// of column strings.
        /// </summary>
        public StringArr2D SelectQuery(string query, int maxRows)
        {
            return HandleReconnect(() => _client.selectQuery(_sessionId, query, maxRows));
        }
        public string SelectValue(string query)
        {
            return HandleReconnect(() => _client.selectValue(_sessionId, query));
        }
        public double SelectNumber(string query)
        {
            return HandleReconnect(() => _client.selectNumber(_sessionId, query));
        }
        public double GetExchangeRate(string srcCode, string destCode, DateTime date)
        {
            return HandleReconnect(() => _client.getExchangeRate(_sessionId, srcCode, destCode, date));
        }
        public void SetExchangeRate(string srcCode, string destCode, DateTime date, double rate)
        {
            HandleReconnect(() => _client.setExchangeRate(_sessionId, srcCode, destCode, date, rate));
        }
        /// <summary>
        /// `useIds` chooses between id values and display values for reference fields, which is why
        /// `QueryEntities` may call this twice per record.
        /// </summary>
        public DataObj GetRecord(string objectDefName, string uid, bool useIds)
        {
            return HandleReconnect(() => _client.getRecord(_sessionId, objectDefName, uid, useIds));
        }
        public DataField GetDataField(long id, string fieldName, bool useIds)
        {
            return HandleReconnect(() => _client.getDataField(_sessionId, id, fieldName, useIds));
        }
        public ByteArr GetBinaryData(long id, string fieldName)
        {
            return HandleReconnect(() => _client.getBinaryData(_sessionId, id, fieldName));
        }
        public LongArr GetRelationships(long id, string relName)
        {
            return HandleReconnect(() => _client.getRelationships(_sessionId, id, relName));
        }
        public StringArr GetRelatedIDs(string objectDefName, string id, string relName)
        {
            return HandleReconnect(() => _client.getRelatedIDs(_sessionId, objectDefName, id, relName));
        }
        public int GetRuntimeStatus(long id)
        {
            return HandleReconnect(() => _client.getRuntimeStatus(_sessionId, id));
        }
        public long GetIdByCode(string objectDefName, string fieldName, string code)
        {
            return HandleReconnect(() => _client.getIdByCode(_sessionId, objectDefName, fieldName, code));
        }
        public StringArr GetObjectDefNames()
        {
            return HandleReconnect(() => _client.getObjectDefNames(_sessionId));
        }
        #endregion
        #region Protected methods
        /// <summary>
        /// Builds a fresh binding and client and then settles the session token. It reuses the
        /// shared `Session` token when one is present. It logs in only when no token is known or
        /// `forceLogin` is set, and then writes the new token back to the shared session.
        /// </summary>
        protected void Connect(bool forceLogin = false)
        {
            var binding = new BasicHttpBinding();
            binding.Name = "rpcroutersoapbinding";
            // Raises the largest accepted response to 6,553,600 bytes so that large record pages
            // and attachments are not rejected by the binding.
            binding.MaxReceivedMessageSize = 6553600;
            if (_useHttps)
            {
                binding.Security.Mode = BasicHttpSecurityMode.Transport;
            }
            else
            {
                binding.Security.Mode = BasicHttpSecurityMode.None;
            }
            if (_timeOut == 0)
            {
                // When no timeout was passed to the constructor, a `TimeOut` value in minutes is
                // read from the local machine registry. A missing key, a non-integer value, or a
                // value of 1 or less keeps the binding's default send timeout.
                using (var key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\FennoRen\\AppPlatformIntegration"))
                {
                    if (key != null)
                    {
                        var timeOut = key.GetValue("TimeOut") as int?;
                        if (timeOut.HasValue && timeOut.Value > 1)
                        {
                            binding.SendTimeout = new TimeSpan(0, timeOut.Value, 0);
                        }
                    }
                }
            }
            else
            {
                // An explicit constructor value is used as minutes, e.g. `timeOut: 3` gives a
                // three-minute send timeout.
                binding.SendTimeout = new TimeSpan(0, _timeOut, 0);
            }
            var endpoint = new EndpointAddress(_serverUrl);
            _client = new WebServicesClient(binding, endpoint);
            if (Session != null)
            {
                _sessionId = Session.SessionId;
            }
            if (String.IsNullOrEmpty(_sessionId) || forceLogin)
            {
                // Credentials are read back from the stored `NetworkCredential`, so they must
                // still be present; `Dispose` clears them.
                _sessionId = _client.login(_credential.UserName , _credential.Password);
                if (Session != null)
                {
                    Session.SessionId = _sessionId;
                }
            }
        }
        /// <summary>
        /// Makes up to five guarded attempts. A fault whose message mentions invalid login
        /// credentials or an expired or invalid session sets `forceLogin`, so every later attempt
        /// reconnects and logs in first. Any other `FaultException` is rethrown at once, and
        /// non-fault exceptions are not caught. If all five attempts fail with session faults, one
        /// last unguarded call runs and its exception reaches the caller.
        /// </summary>
        protected void HandleReconnect(Action fn)
        {
            var forceLogin = false;
            for (int i = 0; i < 5; i++)
            {
                try
                {
                    if (_client == null)
                    {
                        Connect();
                    }
                    if (forceLogin)
                    {
                        Connect(true);
                    }
                    fn();
                    return;
                }
                catch (FaultException e)
                {
                    if (e.Message.Contains("Invalid login credentials") || e.Message.Contains("is expired or invalid"))
                    {
                        forceLogin = true;
                    }
                    else
                    {
                        throw e;
                    }
                }
            }
            // Runs without a fresh login beforehand and outside any handler, so a failure here
            // propagates as-is.
            fn();
        }
        /// <summary>
        /// Same retry rules as the `Action` overload, returning the service result; the two bodies
        /// must be kept in step when either is changed.
        /// </summary>
        protected TResult HandleReconnect<TResult>(Func<TResult> fn)
        {
            var forceLogin = false;
            for (int i = 0; i < 5; i++)
            {
                try
                {
                    if (_client == null)
                    {
                        Connect();
                    }
                    if (forceLogin)
                    {
                        Connect(true);
                    }
                    // A successful call returns at once, so the re-login path costs nothing when
                    // the session is valid.
                    return fn();
                }
                catch (FaultException e)
                {
                    if (e.Message.Contains("Invalid login credentials") || e.Message.Contains("is expired or invalid"))
                    {
                        forceLogin = true;
                    }
                    else
                    {
                        throw e;
                    }
                }
            }
            return fn();
        }
        #endregion
        #region IDisposable Support
        /// <summary>
        /// Disposes the client when it implements `IDisposable`, and disposes the credential's
        /// secure password before dropping the credential. The `disposed` flag makes repeated calls
        /// do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    (_client as IDisposable)?.Dispose();
                    if (_credential != null)
                    {
                        if (_credential.SecurePassword != null)
                            _credential.SecurePassword.Dispose();
                        _credential = null;
                    }
                }
            }
            disposed = true;
        }

        /// <summary>
        /// Suppresses finalization after disposal; the class declares no finalizer of its own.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
