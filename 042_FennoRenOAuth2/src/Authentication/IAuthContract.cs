/*
 * Declares the single GET operation the local callback host serves, mapping the redirect's state,
 * code and error query parameters onto AuthComplete's arguments.
 */
namespace FennoRen.OAuth2.Authentication
{
    using System.ServiceModel;
    using System.ServiceModel.Web;

    [ServiceContract]
    interface IAuthContract
    {
        [OperationContract, WebGet(UriTemplate = "/?state={state}&code={code}&error={error}&error_description={errorDescription}")]
        string AuthComplete(string state, string code, string error, string errorDescription);
    }
}
