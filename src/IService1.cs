/*
 * Declares a WCF contract with one HTTP GET operation at /getCoverCode that returns JSON and binds
 * the query value to policyNumber.
 */
using System.ServiceModel;
using System.ServiceModel.Web;

namespace GetCoverCode
{
    [ServiceContract]
    public interface IService1
    {

        [OperationContract]
        [WebInvoke(Method = "GET",
            UriTemplate = "/getCoverCode?value={policyNumber}",
            RequestFormat = WebMessageFormat.Json,
            ResponseFormat = WebMessageFormat.Json)]
        ResponseStruct GetData(string policyNumber);
    }

}
