using System.Reflection;
using RALVANO.StrongTypes;

namespace Allador.IntegrationTools.RBACConnector.Helpers
{
    /// <summary>
    /// This class is a utility for storing Rollbase session id across accesses.
    /// Tranformation Server has this capability, but iWay Universal Adapter does not.
    /// In order to circumvent the issue, we store the session id string in an iWay global variable.
    /// </summary>
    public class RollbaseSession
    {
        private string _gVarName;
        private INamespaceResolver _namespaceResolver;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="gVarName">iWay global variable name where session id is stored</param>
        /// <param name="namespaceResolver">iWay namespace resolver, used to resolve the iWay global variable</param>
        public RollbaseSession(string gVarName, INamespaceResolver namespaceResolver)
        {
            _gVarName = gVarName;
            _namespaceResolver = namespaceResolver;
        }

        /// <summary>
        /// Reads from, and writes to, the iWay GVAR containing the Session Id.
        /// </summary>
        public string SessionId
        {
            get
            {
                object gVarObj = getGlobalVariableObject();

                if (gVarObj != null)
                {
                    //_gVarName instance exists, get the value
                    string sessionId = (string)(gVarObj.GetType().InvokeMember("Value", BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetProperty, null, gVarObj, null));
                    return sessionId;
                }
                else
                {
                    return string.Empty;
                }
            }
            set
            {
                object gVarObj = getGlobalVariableObject();

                if(gVarObj != null)
                {
                    //_gVarName instance exists, set the value
                    object[] property = { value };
                    gVarObj.GetType().InvokeMember("Value", BindingFlags.Instance | BindingFlags.Public | BindingFlags.SetProperty, null, gVarObj, property);
                }
            }
        }

        private object getGlobalVariableObject()
        {
            if (!string.IsNullOrEmpty(_gVarName))
            {
                string gVarString = string.Format("{0}=System.Variables(\"{1}\"){2}", "{", _gVarName, "}");
                try
                {
                    object gvarObj = _namespaceResolver.ResolveMarker(gVarString);
                    return gvarObj;
                }
                catch
                {
                    return null;
                }
            }
            else
            {
                return null;
            }
        }
    }
}
