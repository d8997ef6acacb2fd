// SOAP server stand-in for the applications platform (see Program.cs): the SOAP operations the
// connector's jobs call, on the same contract (namespace, operation names and actions) as the
// connector's WebServicesClient.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using Allador.IntegrationTools.RBACConnector.RollbaseApi;

namespace RollbaseServer
{
    [ServiceContract(Namespace = WebServicesClient.Namespace, Name = "WebServices")]
    [XmlSerializerFormat]
    public interface IPlatformService
    {
        [OperationContract(Action = WebServicesClient.Namespace + "login", ReplyAction = WebServicesClient.Namespace + "loginResponse")]
        string login(string username, string password);
        [OperationContract(Action = WebServicesClient.Namespace + "getObjectDefNames", ReplyAction = WebServicesClient.Namespace + "getObjectDefNamesResponse")]
        StringArr getObjectDefNames(string sessionId);
        [OperationContract(Action = WebServicesClient.Namespace + "getObjectDef", ReplyAction = WebServicesClient.Namespace + "getObjectDefResponse")]
        string getObjectDef(string sessionId, string objectDefName);
        [OperationContract(Action = WebServicesClient.Namespace + "createRecord", ReplyAction = WebServicesClient.Namespace + "createRecordResponse")]
        string createRecord(string sessionId, string objDefName, DataFieldArr arr, bool useIds);
        [OperationContract(Action = WebServicesClient.Namespace + "createArr2", ReplyAction = WebServicesClient.Namespace + "createArr2Response")]
        StringArr createArr2(string sessionId, DataObjArr arr, bool useIds);
        [OperationContract(Action = WebServicesClient.Namespace + "getRecord", ReplyAction = WebServicesClient.Namespace + "getRecordResponse")]
        DataObj getRecord(string sessionId, string objectDefName, string uid, bool useIds);
        [OperationContract(Action = WebServicesClient.Namespace + "selectQuery", ReplyAction = WebServicesClient.Namespace + "selectQueryResponse")]
        StringArr2D selectQuery(string sessionId, string query, int maxRows);
        [OperationContract(Action = WebServicesClient.Namespace + "getBinaryData", ReplyAction = WebServicesClient.Namespace + "getBinaryDataResponse")]
        ByteArr getBinaryData(string sessionId, long id, string fieldName);
        [OperationContract(Action = WebServicesClient.Namespace + "updateRecord", ReplyAction = WebServicesClient.Namespace + "updateRecordResponse")]
        void updateRecord(string sessionId, string objectDefName, string uid, DataFieldArr arr, bool useIds);
        [OperationContract(Action = WebServicesClient.Namespace + "updateArr", ReplyAction = WebServicesClient.Namespace + "updateArrResponse")]
        void updateArr(string sessionId, DataObjArr arr, bool useIds);
        [OperationContract(Action = WebServicesClient.Namespace + "delete", ReplyAction = WebServicesClient.Namespace + "deleteResponse")]
        void delete(string sessionId, long id);
        [OperationContract(Action = WebServicesClient.Namespace + "deleteArr", ReplyAction = WebServicesClient.Namespace + "deleteArrResponse")]
        void deleteArr(string sessionId, LongArr ids);
        [OperationContract(Action = WebServicesClient.Namespace + "getIdByCode", ReplyAction = WebServicesClient.Namespace + "getIdByCodeResponse")]
        long getIdByCode(string sessionId, string objectDefName, string fieldName, string code);
    }

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple, IncludeExceptionDetailInFaults = true, UseSynchronizationContext = false)]
    public class PlatformService : IPlatformService
    {
        private readonly Platform _platform;

        public PlatformService(Platform platform)
        {
            _platform = platform;
        }

        /// <summary>Runs a call; a refused request becomes a SOAP fault with the platform's message.</summary>
        private T Call<T>(string sessionId, Func<T> call, bool needsSession = true)
        {
            try
            {
                if (needsSession)
                    _platform.CheckSession(sessionId);
                return call();
            }
            catch (PlatformException ex)
            {
                throw new FaultException(ex.Message);
            }
        }

        private static IEnumerable<KeyValuePair<string, string>> Pairs(DataField[] fields)
        {
            return (fields ?? new DataField[0]).Select(f => new KeyValuePair<string, string>(f.name, f.value));
        }

        public string login(string username, string password)
        {
            return Call(null, () => _platform.Login(username, password), false);
        }

        public StringArr getObjectDefNames(string sessionId)
        {
            return Call(sessionId, () => new StringArr { arr = _platform.ObjectDefNames() });
        }

        public string getObjectDef(string sessionId, string objectDefName)
        {
            return Call(sessionId, () => _platform.Def(objectDefName).Xml);
        }

        public string createRecord(string sessionId, string objDefName, DataFieldArr arr, bool useIds)
        {
            return Call(sessionId, () => _platform.Create(objDefName, Pairs(arr == null ? null : arr.fields), useIds).ToString());
        }

        /// <summary>Creates all records or none: a refused record fails the whole call.</summary>
        public StringArr createArr2(string sessionId, DataObjArr arr, bool useIds)
        {
            return Call(sessionId, () =>
            {
                DataObj[] objects = arr == null || arr.objects == null ? new DataObj[0] : arr.objects;
                List<long> created = new List<long>();
                try
                {
                    foreach (DataObj o in objects)
                        created.Add(_platform.Create(o.objDefName, Pairs(o.fields), useIds));
                }
                catch (PlatformException)
                {
                    foreach (long id in created)
                        _platform.Delete(id);
                    throw;
                }
                return new StringArr { arr = created.Select(id => id.ToString()).ToArray() };
            });
        }

        public DataObj getRecord(string sessionId, string objectDefName, string uid, bool useIds)
        {
            return Call(sessionId, () =>
            {
                Record record = _platform.Get(objectDefName, uid);
                return new DataObj
                {
                    id = record.Id,
                    objDefName = record.Def.Name,
                    fields = _platform.Values(record, useIds).Select(p => new DataField { name = p.Key, value = p.Value }).ToArray()
                };
            });
        }

        public StringArr2D selectQuery(string sessionId, string query, int maxRows)
        {
            // Every row here holds a single value, an id from SelectIds, whatever the query
            // selects, whereas the platform's selectQuery returns a column for each field the
            // query selects.
            return Call(sessionId, () => new StringArr2D { arr = _platform.SelectIds(query, maxRows).Select(id => new StringArr { arr = new[] { id } }).ToArray() });
        }

        public ByteArr getBinaryData(string sessionId, long id, string fieldName)
        {
            return Call(sessionId, () =>
            {
                Record record = _platform.Get(id);
                byte[] data;
                if (!record.Files.TryGetValue(fieldName, out data))
                    throw new PlatformException("No file in field '" + fieldName + "' of record " + id);
                return new ByteArr { arr = data };
            });
        }

        public void updateRecord(string sessionId, string objectDefName, string uid, DataFieldArr arr, bool useIds)
        {
            Call(sessionId, () =>
            {
                _platform.Update(_platform.Get(objectDefName, uid), Pairs(arr == null ? null : arr.fields), useIds);
                return 0;
            });
        }

        public void updateArr(string sessionId, DataObjArr arr, bool useIds)
        {
            Call(sessionId, () =>
            {
                DataObj[] objects = arr == null || arr.objects == null ? new DataObj[0] : arr.objects;
                // Every record is checked before any is changed, so a refused record changes none.
                List<Record> records = objects.Select(o => _platform.Get(o.objDefName, o.id.ToString())).ToList();
                for (int i = 0; i < objects.Length; i++)
                    _platform.Update(records[i], Pairs(objects[i].fields), useIds);
                return 0;
            });
        }

        public void delete(string sessionId, long id)
        {
            Call(sessionId, () =>
            {
                _platform.Delete(id);
                return 0;
            });
        }

        public void deleteArr(string sessionId, LongArr ids)
        {
            Call(sessionId, () =>
            {
                long[] all = ids == null || ids.arr == null ? new long[0] : ids.arr;
                foreach (long id in all)
                    _platform.Get(id);
                foreach (long id in all)
                    _platform.Delete(id);
                return 0;
            });
        }

        public long getIdByCode(string sessionId, string objectDefName, string fieldName, string code)
        {
            return Call(sessionId, () => _platform.IdByCode(objectDefName, fieldName, code));
        }
    }
}
