/*
 * Connects to the platform's SOAP endpoint through WCF. IWebServices describes each operation as a
 * request/reply message whose SOAP action is the shared namespace followed by the operation name.
 * WebServicesClient implements that contract by passing every call unchanged to the channel that
 * ClientBase builds from the binding and address given to its constructor. The plain classes at
 * the end are the message shapes that XmlSerializer writes and reads. Apart from the channel,
 * nothing here keeps state, and no call retries, validates or converts its arguments.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Xml.Serialization;

namespace Allador.IntegrationTools.RBACConnector.RollbaseApi
{
    /// <summary>
    /// The platform's SOAP API as a WCF contract (document/literal, XmlSerializer): every
    /// operation RollbaseConnection calls. The first argument of each call but login is the
    /// session id that login returned.
    /// </summary>
    [ServiceContract(Namespace = WebServicesClient.Namespace, Name = "WebServices")]
    [XmlSerializerFormat]
    public interface IWebServices
    {
        /// <summary>
        /// WCF matches messages by their Action header, so each Action here must equal the name the
        /// server publishes for that operation, and each reply action is that name with Response
        /// appended. With XmlSerializerFormat and wrapped messages, the request body is an element
        /// named after the operation, and each parameter becomes a child element named after the C#
        /// parameter. Renaming a parameter therefore changes the XML that is sent.
        /// </summary>
        [OperationContract(Action = WebServicesClient.Namespace + "login", ReplyAction = WebServicesClient.Namespace + "loginResponse")]
        string login(string username, string password);
        /// <summary>
        /// Identifies the record only by its numeric id, with no object name; deleteRecord below
        /// addresses a record by object name and uid instead.
        /// </summary>
        [OperationContract(Action = WebServicesClient.Namespace + "delete", ReplyAction = WebServicesClient.Namespace + "deleteResponse")]
        void delete(string sessionId, long id);
        /// <summary>
        /// Returns the new record's numeric id; createRecord takes the same kinds of arguments but
        /// returns the id as a string.
        /// </summary>
        [OperationContract(Action = WebServicesClient.Namespace + "create", ReplyAction = WebServicesClient.Namespace + "createResponse")]
        long create(string sessionId, string objectDefName, DataFieldArr arr, bool useIds);
        /// <summary>
        /// The reply carries no value, so success is only the absence of a fault, which WCF raises
        /// as an exception from the call.
        /// </summary>
        [OperationContract(Action = WebServicesClient.Namespace + "update", ReplyAction = WebServicesClient.Namespace + "updateResponse")]
        void update(string sessionId, long id, DataFieldArr arr, bool useIds);
        [OperationContract(Action = WebServicesClient.Namespace + "logout", ReplyAction = WebServicesClient.Namespace + "logoutResponse")]
        void logout(string sessionId);
        /// <summary>
        /// Takes the view and filter arguments of getCount plus a row window given by startRow and
        /// rowsPerPage, so the two can be called with the same filter pair.
        /// </summary>
        [OperationContract(Action = WebServicesClient.Namespace + "getPage", ReplyAction = WebServicesClient.Namespace + "getPageResponse")]
        DataObjArr getPage(string sessionId, string viewId, string filterName, string filterValue, int startRow, int rowsPerPage, bool useIds);
        [OperationContract(Action = WebServicesClient.Namespace + "getCount", ReplyAction = WebServicesClient.Namespace + "getCountResponse")]
        int getCount(string sessionId, string viewId, string filterName, string filterValue);
        /// <summary>
        /// Definition calls exchange XML as plain strings. The serializer escapes that text inside
        /// the element instead of embedding it as markup, so callers parse the returned string
        /// themselves.
        /// </summary>
        [OperationContract(Action = WebServicesClient.Namespace + "getApplicationDef", ReplyAction = WebServicesClient.Namespace + "getApplicationDefResponse")]
        string getApplicationDef(string sessionId, string appId);
        [OperationContract(Action = WebServicesClient.Namespace + "createApplicationDef", ReplyAction = WebServicesClient.Namespace + "createApplicationDefResponse")]
        string createApplicationDef(string sessionId, string xmlString);
        [OperationContract(Action = WebServicesClient.Namespace + "getObjectDef", ReplyAction = WebServicesClient.Namespace + "getObjectDefResponse")]
        string getObjectDef(string sessionId, string objectDefName);
        /// <summary>
        /// getIdByCode takes the same object and field names and goes the other way, from a code to
        /// a numeric id.
        /// </summary>
        [OperationContract(Action = WebServicesClient.Namespace + "getCodeById", ReplyAction = WebServicesClient.Namespace + "getCodeByIdResponse")]
        string getCodeById(string sessionId, string objectDefName, string fieldName, long id);
        /// <summary>
        /// The parameter is spelled objDefName here, unlike objectDefName elsewhere. Because
        /// parameter names become element names, renaming it to match would change the element the
        /// server receives.
        /// </summary>
        [OperationContract(Action = WebServicesClient.Namespace + "createRecord", ReplyAction = WebServicesClient.Namespace + "createRecordResponse")]
        string createRecord(string sessionId, string objDefName, DataFieldArr arr, bool useIds);
        /// <summary>
        /// Sends several records in one message as DataObj entries and gets back their ids.
        /// createArr2 returns the ids as strings, and createArrNoAudit has the same shape as this
        /// call.
        /// </summary>
        [OperationContract(Action = WebServicesClient.Namespace + "createArr", ReplyAction = WebServicesClient.Namespace + "createArrResponse")]
        LongArr createArr(string sessionId, DataObjArr arr, bool useIds);
        [OperationContract(Action = WebServicesClient.Namespace + "createArr2", ReplyAction = WebServicesClient.Namespace + "createArr2Response")]
        StringArr createArr2(string sessionId, DataObjArr arr, bool useIds);
        [OperationContract(Action = WebServicesClient.Namespace + "createArrNoAudit", ReplyAction = WebServicesClient.Namespace + "createArrNoAuditResponse")]
        LongArr createArrNoAudit(string sessionId, DataObjArr arr, bool useIds);
        /// <summary>
        /// Unlike create, this call has no object name argument; only the field array and the flag
        /// are sent.
        /// </summary>
        [OperationContract(Action = WebServicesClient.Namespace + "createCustomer", ReplyAction = WebServicesClient.Namespace + "createCustomerResponse")]
        long createCustomer(string sessionId, DataFieldArr arr, bool useIds);
        /// <summary>
        /// Addresses the record by object name and a string uid instead of the numeric id that
        /// update uses.
        /// </summary>
        [OperationContract(Action = WebServicesClient.Namespace + "updateRecord", ReplyAction = WebServicesClient.Namespace + "updateRecordResponse")]
        void updateRecord(string sessionId, string objectDefName, string uid, DataFieldArr arr, bool useIds);
        /// <summary>
        /// Each DataObj in the batch carries its own id and objDefName, so no separate id list is
        /// passed.
        /// </summary>
        [OperationContract(Action = WebServicesClient.Namespace + "updateArr", ReplyAction = WebServicesClient.Namespace + "updateArrResponse")]
        void updateArr(string sessionId, DataObjArr arr, bool useIds);
        [OperationContract(Action = WebServicesClient.Namespace + "updateArrNoAudit", ReplyAction = WebServicesClient.Namespace + "updateArrNoAuditResponse")]
        void updateArrNoAudit(string sessionId, DataObjArr arr, bool useIds);
        [OperationContract(Action = WebServicesClient.Namespace + "updateCustomer", ReplyAction = WebServicesClient.Namespace + "updateCustomerResponse")]
        void updateCustomer(string sessionId, long id, DataFieldArr arr, bool useIds);
        /// <summary>
        /// Sends a single DataField instead of a DataFieldArr, for changing one field of the record
        /// with the given id.
        /// </summary>
        [OperationContract(Action = WebServicesClient.Namespace + "setDataField", ReplyAction = WebServicesClient.Namespace + "setDataFieldResponse")]
        void setDataField(string sessionId, long id, DataField df, bool useIds);
        /// <summary>
        /// The content goes as a ByteArr, whose byte array XmlSerializer writes as base64 text. The
        /// content type and file name travel beside it as plain strings.
        /// </summary>
        [OperationContract(Action = WebServicesClient.Namespace + "setBinaryData", ReplyAction = WebServicesClient.Namespace + "setBinaryDataResponse")]
        void setBinaryData(string sessionId, long id, string fieldName, string contentType, string suggestedFileName, ByteArr binData);
        /// <summary>
        /// The related ids go as a LongArr under the relationship name; getRelationships returns
        /// the same LongArr shape.
        /// </summary>
        [OperationContract(Action = WebServicesClient.Namespace + "setRelationships", ReplyAction = WebServicesClient.Namespace + "setRelationshipsResponse")]
        void setRelationships(string sessionId, long id, string relName, LongArr arr);
        [OperationContract(Action = WebServicesClient.Namespace + "updateApplicationDef", ReplyAction = WebServicesClient.Namespace + "updateApplicationDefResponse")]
        string updateApplicationDef(string sessionId, string xmlString);
        [OperationContract(Action = WebServicesClient.Namespace + "deleteApplicationDef", ReplyAction = WebServicesClient.Namespace + "deleteApplicationDefResponse")]
        string deleteApplicationDef(string sessionId, string appId);
        /// <summary>
        /// Object, field and relationship definitions follow one pattern. A definition is read by
        /// name, created and updated from an XML string, and deleted by name, and every one of
        /// these calls replies with a string.
        /// </summary>
        [OperationContract(Action = WebServicesClient.Namespace + "createObjectDef", ReplyAction = WebServicesClient.Namespace + "createObjectDefResponse")]
        string createObjectDef(string sessionId, string xmlString);
        [OperationContract(Action = WebServicesClient.Namespace + "updateObjectDef", ReplyAction = WebServicesClient.Namespace + "updateObjectDefResponse")]
        string updateObjectDef(string sessionId, string xmlString);
        [OperationContract(Action = WebServicesClient.Namespace + "deleteObjectDef", ReplyAction = WebServicesClient.Namespace + "deleteObjectDefResponse")]
        string deleteObjectDef(string sessionId, string objectDefName);
        [OperationContract(Action = WebServicesClient.Namespace + "getFieldDef", ReplyAction = WebServicesClient.Namespace + "getFieldDefResponse")]
        string getFieldDef(string sessionId, string objectDefName, string fieldDefName);
        [OperationContract(Action = WebServicesClient.Namespace + "createFieldDef", ReplyAction = WebServicesClient.Namespace + "createFieldDefResponse")]
        string createFieldDef(string sessionId, string xmlString);
        [OperationContract(Action = WebServicesClient.Namespace + "updateFieldDef", ReplyAction = WebServicesClient.Namespace + "updateFieldDefResponse")]
        string updateFieldDef(string sessionId, string xmlString);
        [OperationContract(Action = WebServicesClient.Namespace + "deleteFieldDef", ReplyAction = WebServicesClient.Namespace + "deleteFieldDefResponse")]
        string deleteFieldDef(string sessionId, string objectDefName, string fieldName);
        [OperationContract(Action = WebServicesClient.Namespace + "getRelationshipDef", ReplyAction = WebServicesClient.Namespace + "getRelationshipDefResponse")]
        string getRelationshipDef(string sessionId, string relName);
        [OperationContract(Action = WebServicesClient.Namespace + "createRelationshipDef", ReplyAction = WebServicesClient.Namespace + "createRelationshipDefResponse")]
        string createRelationshipDef(string sessionId, string xmlString);
        [OperationContract(Action = WebServicesClient.Namespace + "updateRelationshipDef", ReplyAction = WebServicesClient.Namespace + "updateRelationshipDefResponse")]
        string updateRelationshipDef(string sessionId, string xmlString);
        [OperationContract(Action = WebServicesClient.Namespace + "deleteRelationshipDef", ReplyAction = WebServicesClient.Namespace + "deleteRelationshipDefResponse")]
        string deleteRelationshipDef(string sessionId, string relName);
        /// <summary>
        /// Returns only matching ids; the records themselves need further calls such as getDataObj.
        /// </summary>
        [OperationContract(Action = WebServicesClient.Namespace + "textSearch", ReplyAction = WebServicesClient.Namespace + "textSearchResponse")]
        LongArr textSearch(string sessionId, string query, string objectDefName);
        /// <summary>
        /// SearchFilterArr has no members, so an instance is written as an empty element and null
        /// is left out of the request.
        /// </summary>
        [OperationContract(Action = WebServicesClient.Namespace + "detailedSearch", ReplyAction = WebServicesClient.Namespace + "detailedSearchResponse")]
        LongArr detailedSearch(string sessionId, string query, string objectDefName, SearchFilterArr filterArr, string joinType, string expression);
        [OperationContract(Action = WebServicesClient.Namespace + "getDataObj", ReplyAction = WebServicesClient.Namespace + "getDataObjResponse")]
        DataObj getDataObj(string sessionId, long id, bool useIds);
        [OperationContract(Action = WebServicesClient.Namespace + "deleteRecord", ReplyAction = WebServicesClient.Namespace + "deleteRecordResponse")]
        void deleteRecord(string sessionId, string objectDefName, string uid);
        /// <summary>
        /// The ids to delete go together in one LongArr; the reply carries no value.
        /// </summary>
        [OperationContract(Action = WebServicesClient.Namespace + "deleteArr", ReplyAction = WebServicesClient.Namespace + "deleteArrResponse")]
        void deleteArr(string sessionId, LongArr ids);
        [OperationContract(Action = WebServicesClient.Namespace + "deleteArrNoAudit", ReplyAction = WebServicesClient.Namespace + "deleteArrNoAuditResponse")]
        void deleteArrNoAudit(string sessionId, LongArr ids);
        [OperationContract(Action = WebServicesClient.Namespace + "clearDataObjectCache", ReplyAction = WebServicesClient.Namespace + "clearDataObjectCacheResponse")]
        void clearDataObjectCache(string sessionId);
        /// <summary>
        /// The record data travels as one CSV string; mapId and sync are passed through as given.
        /// </summary>
        [OperationContract(Action = WebServicesClient.Namespace + "bulkCreate", ReplyAction = WebServicesClient.Namespace + "bulkCreateResponse")]
        string bulkCreate(string sessionId, string mapId, bool sync, string csvString);
        /// <summary>
        /// bulkCreateUpdate takes exactly the same arguments, including the two long ids.
        /// </summary>
        [OperationContract(Action = WebServicesClient.Namespace + "bulkUpdate", ReplyAction = WebServicesClient.Namespace + "bulkUpdateResponse")]
        string bulkUpdate(string sessionId, string mapId, long uniqueFieldId, long uniqueCombinationId, bool sync, string csvString);
        [OperationContract(Action = WebServicesClient.Namespace + "bulkCreateUpdate", ReplyAction = WebServicesClient.Namespace + "bulkCreateUpdateResponse")]
        string bulkCreateUpdate(string sessionId, string mapId, long uniqueFieldId, long uniqueCombinationId, bool sync, string csvString);
        /// <summary>
        /// The two DateTime bounds are written as xs:dateTime values by the serializer.
        /// </summary>
        [OperationContract(Action = WebServicesClient.Namespace + "getUpdated", ReplyAction = WebServicesClient.Namespace + "getUpdatedResponse")]
        LongArr getUpdated(string sessionId, DateTime from, DateTime till, string objectDefName);
        /// <summary>
        /// The result is a StringArr2D: one StringArr per row, each holding that row's column
        /// values as strings. maxRows is sent as given.
        /// </summary>
        [OperationContract(Action = WebServicesClient.Namespace + "selectQuery", ReplyAction = WebServicesClient.Namespace + "selectQueryResponse")]
        StringArr2D selectQuery(string sessionId, string query, int maxRows);
        /// <summary>
        /// Returns a single result as a string; selectNumber below returns it as a double instead.
        /// </summary>
        [OperationContract(Action = WebServicesClient.Namespace + "selectValue", ReplyAction = WebServicesClient.Namespace + "selectValueResponse")]
        string selectValue(string sessionId, string query);
        [OperationContract(Action = WebServicesClient.Namespace + "selectNumber", ReplyAction = WebServicesClient.Namespace + "selectNumberResponse")]
        double selectNumber(string sessionId, string query);
        /// <summary>
        /// The currencies are given as codes together with a date; setExchangeRate takes the same
        /// arguments plus the rate.
        /// </summary>
        [OperationContract(Action = WebServicesClient.Namespace + "getExchangeRate", ReplyAction = WebServicesClient.Namespace + "getExchangeRateResponse")]
        double getExchangeRate(string sessionId, string srcCode, string destCode, DateTime date);
        [OperationContract(Action = WebServicesClient.Namespace + "setExchangeRate", ReplyAction = WebServicesClient.Namespace + "setExchangeRateResponse")]
        void setExchangeRate(string sessionId, string srcCode, string destCode, DateTime date, double rate);
        /// <summary>
        /// Reads a record by object name and string uid, in contrast to getDataObj, which reads by
        /// numeric id.
        /// </summary>
        [OperationContract(Action = WebServicesClient.Namespace + "getRecord", ReplyAction = WebServicesClient.Namespace + "getRecordResponse")]
        DataObj getRecord(string sessionId, string objectDefName, string uid, bool useIds);
        /// <summary>
        /// Returns one DataField, name and value, instead of a whole DataObj.
        /// </summary>
        [OperationContract(Action = WebServicesClient.Namespace + "getDataField", ReplyAction = WebServicesClient.Namespace + "getDataFieldResponse")]
        DataField getDataField(string sessionId, long id, string fieldName, bool useIds);
        [OperationContract(Action = WebServicesClient.Namespace + "getBinaryData", ReplyAction = WebServicesClient.Namespace + "getBinaryDataResponse")]
        ByteArr getBinaryData(string sessionId, long id, string fieldName);
        [OperationContract(Action = WebServicesClient.Namespace + "getRelationships", ReplyAction = WebServicesClient.Namespace + "getRelationshipsResponse")]
        LongArr getRelationships(string sessionId, long id, string relName);
        /// <summary>
        /// Takes and returns ids as strings, while getRelationships works with long ids.
        /// </summary>
        [OperationContract(Action = WebServicesClient.Namespace + "getRelatedIDs", ReplyAction = WebServicesClient.Namespace + "getRelatedIDsResponse")]
        StringArr getRelatedIDs(string sessionId, string objectDefName, string id, string relName);
        [OperationContract(Action = WebServicesClient.Namespace + "getRuntimeStatus", ReplyAction = WebServicesClient.Namespace + "getRuntimeStatusResponse")]
        int getRuntimeStatus(string sessionId, long id);
        [OperationContract(Action = WebServicesClient.Namespace + "getIdByCode", ReplyAction = WebServicesClient.Namespace + "getIdByCodeResponse")]
        long getIdByCode(string sessionId, string objectDefName, string fieldName, string code);
        [OperationContract(Action = WebServicesClient.Namespace + "getObjectDefNames", ReplyAction = WebServicesClient.Namespace + "getObjectDefNamesResponse")]
        StringArr getObjectDefNames(string sessionId);
    }

    /// <summary>The client of the platform's SOAP API.</summary>
    public class WebServicesClient : ClientBase<IWebServices>, IWebServices
    {
        /// <summary>
        /// The value is const because attribute arguments must be compile-time constants. It is
        /// both the contract namespace and the prefix of every Action, so changing it changes all
        /// of them at once.
        /// </summary>
        public const string Namespace = "urn:rollbase-api";

        /// <summary>
        /// The binding and address decide the transport, security, timeouts and message size
        /// limits; this class adds no settings of its own.
        /// </summary>
        public WebServicesClient(Binding binding, EndpointAddress remoteAddress) : base(binding, remoteAddress)
        {
        }

        /// <summary>
        /// The user name and password travel as elements of the request body, so their protection
        /// in transit depends only on the binding passed to the constructor.
        /// </summary>
        public string login(string username, string password)
        {
            // Channel is the proxy that ClientBase creates. It opens on first use if Open was not
            // called. After a communication failure it is faulted, and later calls on this client
            // fail until a new client is built.
            return Channel.login(username, password);
        }

        public void delete(string sessionId, long id)
        {
            Channel.delete(sessionId, id);
        }

        public long create(string sessionId, string objectDefName, DataFieldArr arr, bool useIds)
        {
            return Channel.create(sessionId, objectDefName, arr, useIds);
        }

        public void update(string sessionId, long id, DataFieldArr arr, bool useIds)
        {
            Channel.update(sessionId, id, arr, useIds);
        }

        public void logout(string sessionId)
        {
            Channel.logout(sessionId);
        }

        public DataObjArr getPage(string sessionId, string viewId, string filterName, string filterValue, int startRow, int rowsPerPage, bool useIds)
        {
            // A server fault surfaces from this call as a FaultException, and a timeout from the
            // binding's settings as a TimeoutException.
            return Channel.getPage(sessionId, viewId, filterName, filterValue, startRow, rowsPerPage, useIds);
        }

        public int getCount(string sessionId, string viewId, string filterName, string filterValue)
        {
            // The count comes back as an int, so it cannot hold a value above int.MaxValue.
            return Channel.getCount(sessionId, viewId, filterName, filterValue);
        }

        public string getApplicationDef(string sessionId, string appId)
        {
            return Channel.getApplicationDef(sessionId, appId);
        }

        public string createApplicationDef(string sessionId, string xmlString)
        {
            return Channel.createApplicationDef(sessionId, xmlString);
        }

        public string getObjectDef(string sessionId, string objectDefName)
        {
            return Channel.getObjectDef(sessionId, objectDefName);
        }

        public string getCodeById(string sessionId, string objectDefName, string fieldName, long id)
        {
            return Channel.getCodeById(sessionId, objectDefName, fieldName, id);
        }

        public string createRecord(string sessionId, string objDefName, DataFieldArr arr, bool useIds)
        {
            return Channel.createRecord(sessionId, objDefName, arr, useIds);
        }

        public LongArr createArr(string sessionId, DataObjArr arr, bool useIds)
        {
            return Channel.createArr(sessionId, arr, useIds);
        }

        public StringArr createArr2(string sessionId, DataObjArr arr, bool useIds)
        {
            return Channel.createArr2(sessionId, arr, useIds);
        }

        public LongArr createArrNoAudit(string sessionId, DataObjArr arr, bool useIds)
        {
            return Channel.createArrNoAudit(sessionId, arr, useIds);
        }

        public long createCustomer(string sessionId, DataFieldArr arr, bool useIds)
        {
            return Channel.createCustomer(sessionId, arr, useIds);
        }

        public void updateRecord(string sessionId, string objectDefName, string uid, DataFieldArr arr, bool useIds)
        {
            Channel.updateRecord(sessionId, objectDefName, uid, arr, useIds);
        }

        public void updateArr(string sessionId, DataObjArr arr, bool useIds)
        {
            Channel.updateArr(sessionId, arr, useIds);
        }

        public void updateArrNoAudit(string sessionId, DataObjArr arr, bool useIds)
        {
            Channel.updateArrNoAudit(sessionId, arr, useIds);
        }

        public void updateCustomer(string sessionId, long id, DataFieldArr arr, bool useIds)
        {
            Channel.updateCustomer(sessionId, id, arr, useIds);
        }

        public void setDataField(string sessionId, long id, DataField df, bool useIds)
        {
            Channel.setDataField(sessionId, id, df, useIds);
        }

        public void setBinaryData(string sessionId, long id, string fieldName, string contentType, string suggestedFileName, ByteArr binData)
        {
            Channel.setBinaryData(sessionId, id, fieldName, contentType, suggestedFileName, binData);
        }

        public void setRelationships(string sessionId, long id, string relName, LongArr arr)
        {
            Channel.setRelationships(sessionId, id, relName, arr);
        }

        public string updateApplicationDef(string sessionId, string xmlString)
        {
            return Channel.updateApplicationDef(sessionId, xmlString);
        }

        public string deleteApplicationDef(string sessionId, string appId)
        {
            return Channel.deleteApplicationDef(sessionId, appId);
        }

        public string createObjectDef(string sessionId, string xmlString)
        {
            return Channel.createObjectDef(sessionId, xmlString);
        }

        public string updateObjectDef(string sessionId, string xmlString)
        {
            return Channel.updateObjectDef(sessionId, xmlString);
        }

        public string deleteObjectDef(string sessionId, string objectDefName)
        {
            return Channel.deleteObjectDef(sessionId, objectDefName);
        }

        public string getFieldDef(string sessionId, string objectDefName, string fieldDefName)
        {
            return Channel.getFieldDef(sessionId, objectDefName, fieldDefName);
        }

        public string createFieldDef(string sessionId, string xmlString)
        {
            return Channel.createFieldDef(sessionId, xmlString);
        }

        public string updateFieldDef(string sessionId, string xmlString)
        {
            return Channel.updateFieldDef(sessionId, xmlString);
        }

        public string deleteFieldDef(string sessionId, string objectDefName, string fieldName)
        {
            return Channel.deleteFieldDef(sessionId, objectDefName, fieldName);
        }

        public string getRelationshipDef(string sessionId, string relName)
        {
            return Channel.getRelationshipDef(sessionId, relName);
        }

        public string createRelationshipDef(string sessionId, string xmlString)
        {
            return Channel.createRelationshipDef(sessionId, xmlString);
        }

        public string updateRelationshipDef(string sessionId, string xmlString)
        {
            return Channel.updateRelationshipDef(sessionId, xmlString);
        }

        public string deleteRelationshipDef(string sessionId, string relName)
        {
            return Channel.deleteRelationshipDef(sessionId, relName);
        }

        public LongArr textSearch(string sessionId, string query, string objectDefName)
        {
            // The query and object name are sent as given; the reply holds ids only.
            return Channel.textSearch(sessionId, query, objectDefName);
        }

        public LongArr detailedSearch(string sessionId, string query, string objectDefName, SearchFilterArr filterArr, string joinType, string expression)
        {
            return Channel.detailedSearch(sessionId, query, objectDefName, filterArr, joinType, expression);
        }

        public DataObj getDataObj(string sessionId, long id, bool useIds)
        {
            return Channel.getDataObj(sessionId, id, useIds);
        }

        public void deleteRecord(string sessionId, string objectDefName, string uid)
        {
            Channel.deleteRecord(sessionId, objectDefName, uid);
        }

        public void deleteArr(string sessionId, LongArr ids)
        {
            Channel.deleteArr(sessionId, ids);
        }

        public void deleteArrNoAudit(string sessionId, LongArr ids)
        {
            Channel.deleteArrNoAudit(sessionId, ids);
        }

        public void clearDataObjectCache(string sessionId)
        {
            Channel.clearDataObjectCache(sessionId);
        }

        public string bulkCreate(string sessionId, string mapId, bool sync, string csvString)
        {
            return Channel.bulkCreate(sessionId, mapId, sync, csvString);
        }

        public string bulkUpdate(string sessionId, string mapId, long uniqueFieldId, long uniqueCombinationId, bool sync, string csvString)
        {
            return Channel.bulkUpdate(sessionId, mapId, uniqueFieldId, uniqueCombinationId, sync, csvString);
        }

        public string bulkCreateUpdate(string sessionId, string mapId, long uniqueFieldId, long uniqueCombinationId, bool sync, string csvString)
        {
            return Channel.bulkCreateUpdate(sessionId, mapId, uniqueFieldId, uniqueCombinationId, sync, csvString);
        }

        public LongArr getUpdated(string sessionId, DateTime from, DateTime till, string objectDefName)
        {
            return Channel.getUpdated(sessionId, from, till, objectDefName);
        }

        public StringArr2D selectQuery(string sessionId, string query, int maxRows)
        {
            // A large result can exceed the binding's maximum received message size, in which case
            // WCF throws instead of returning rows.
            return Channel.selectQuery(sessionId, query, maxRows);
        }

        public string selectValue(string sessionId, string query)
        {
            return Channel.selectValue(sessionId, query);
        }

        public double selectNumber(string sessionId, string query)
        {
            return Channel.selectNumber(sessionId, query);
        }

        public double getExchangeRate(string sessionId, string srcCode, string destCode, DateTime date)
        {
            return Channel.getExchangeRate(sessionId, srcCode, destCode, date);
        }

        public void setExchangeRate(string sessionId, string srcCode, string destCode, DateTime date, double rate)
        {
            Channel.setExchangeRate(sessionId, srcCode, destCode, date, rate);
        }

        public DataObj getRecord(string sessionId, string objectDefName, string uid, bool useIds)
        {
            return Channel.getRecord(sessionId, objectDefName, uid, useIds);
        }

        public DataField getDataField(string sessionId, long id, string fieldName, bool useIds)
        {
            return Channel.getDataField(sessionId, id, fieldName, useIds);
        }

        public ByteArr getBinaryData(string sessionId, long id, string fieldName)
        {
            // Whole file contents come back in one message, so the same received-size limit of the
            // binding applies here.
            return Channel.getBinaryData(sessionId, id, fieldName);
        }

        public LongArr getRelationships(string sessionId, long id, string relName)
        {
            return Channel.getRelationships(sessionId, id, relName);
        }

        public StringArr getRelatedIDs(string sessionId, string objectDefName, string id, string relName)
        {
            return Channel.getRelatedIDs(sessionId, objectDefName, id, relName);
        }

        public int getRuntimeStatus(string sessionId, long id)
        {
            return Channel.getRuntimeStatus(sessionId, id);
        }

        public long getIdByCode(string sessionId, string objectDefName, string fieldName, string code)
        {
            return Channel.getIdByCode(sessionId, objectDefName, fieldName, code);
        }

        public StringArr getObjectDefNames(string sessionId)
        {
            // Returns the names wrapped in a StringArr; its arr field is null if the reply carries
            // no array element.
            return Channel.getObjectDefNames(sessionId);
        }
    }

    /// <summary>A field of a record: its integration name and its value as text.</summary>
    public class DataField
    {
        /// <summary>
        /// XmlSerializer writes public fields as elements named after them, so name and value must
        /// keep these lower-case names.
        /// </summary>
        public string name;
        /// <summary>
        /// EntityFields.SetField fills this with invariant-culture text, so 1.5 becomes "1.5"
        /// whatever the thread's culture. A null value stays null and is left out of the message
        /// instead of being sent as an empty element.
        /// </summary>
        public string value;
    }

    public class DataFieldArr
    {
        /// <summary>
        /// The array is written inside a fields element, with one DataField element per item. A
        /// null array is left out, and an empty array gives an empty fields element.
        /// </summary>
        public DataField[] fields;
    }

    /// <summary>A record: its id, its object definition name and its fields.</summary>
    public class DataObj
    {
        /// <summary>
        /// A long is a value type, so it is always written, with 0 sent as 0 and never left out.
        /// </summary>
        public long id;
        /// <summary>
        /// A null name is left out of the message, like any other null string field here.
        /// </summary>
        public string objDefName;
        /// <summary>
        /// Follows the same array rules as DataFieldArr.fields: null is omitted, and each item is a
        /// DataField element.
        /// </summary>
        public DataField[] fields;
    }

    public class DataObjArr
    {
        /// <summary>
        /// Each item is written as a DataObj element inside the objects element.
        /// </summary>
        public DataObj[] objects;
    }

    public class LongArr
    {
        /// <summary>
        /// Each number is written as its own long element inside arr.
        /// </summary>
        public long[] arr;
    }

    public class StringArr
    {
        /// <summary>
        /// Each value is written as a string element inside arr; a null item is written as a nil
        /// element.
        /// </summary>
        public string[] arr;
    }

    /// <summary>Rows of a select query, each row an array of column values.</summary>
    public class StringArr2D
    {
        /// <summary>
        /// The rows form a jagged array: a result of 2 rows by 3 columns is arr with two StringArr
        /// entries, each holding three strings.
        /// </summary>
        public StringArr[] arr;
    }

    public class ByteArr
    {
        /// <summary>
        /// XmlSerializer writes byte arrays as base64 text, which takes 4 characters for every 3
        /// bytes, so a 3,000-byte file becomes 4,000 characters in the message.
        /// </summary>
        public byte[] arr;
    }

    /// <summary>The filters of a detailed search (passed through to the server unchanged).</summary>
    public class SearchFilterArr
    {
    }
}
