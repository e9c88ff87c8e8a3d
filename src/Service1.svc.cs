/*
 * Looks up a cover code for a policy. GetData logs the inbound request, calls a configured entity
 * endpoint, and logs the raw reply. It then scans the first member's benefits for an in-patient
 * hospitalization entry and returns that entry's code. Logging goes through stored procedures:
 * each insert returns an integer id, and later update calls pass that id back as @Id, so each
 * insert must run before its update. The remaining classes are property bags that Json.NET fills
 * from the endpoint's JSON, and GetData reads only a few of them.
 */
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;

namespace GetCoverCode
{
    /// <summary>
    /// Each call builds its own DAL, Hashtable, APIRequest and result, so the class keeps no state
    /// between requests.
    /// </summary>
    public class Service1 : IService1
    {
        /// <summary>
        /// Returns the matching benefitCode. It returns an empty string when the reply is empty,
        /// has no entityDetail, has no matching benefit, or throws while being parsed or walked.
        /// </summary>
        public ResponseStruct GetData(string policyNumber)
        {
            DAL objDAL = new DAL();
            Hashtable Params_Ht = new Hashtable();
            // The configured base string is joined to the escaped policy number, so "AB/12 3"
            // becomes "AB%2F12%203". A null policyNumber adds nothing to the base string.
            string Getentityurl = ConfigurationManager.AppSettings["getEntity"] + Uri.EscapeDataString(policyNumber ?? string.Empty);
            Params_Ht.Clear();
            // This inbound log entry records the policy number unescaped, as the caller sent it.
            Params_Ht.Add("@RequestUri", "https://esbsit.example/GetCoverCode/Service1.svc/getCoverCode?value=" + policyNumber);
            Params_Ht.Add("@RequestMessage", string.Empty);

            // The id returned here names the inbound log row, which the catch and finally blocks
            // update later.
            int Id = objDAL.execute_sprc_with_return("sp_TPA_InsertServiceLog", Params_Ht);
            int Id2;
            APIRequest api = new APIRequest();
            ResponseStruct rs = new ResponseStruct();
            // coverCode starts as an empty string so that every path that reaches the return gives
            // a string, never null.
            rs.coverCode = string.Empty;
            string strResource = string.Empty;
            // Hashtable.Add throws on a duplicate key, so the table is cleared before each new
            // parameter set.
            Params_Ht.Clear();
            Params_Ht.Add("@RequestUri", Getentityurl);
            Params_Ht.Add("@RequestMessage", string.Empty);

            // This second log row is for the outbound call and is inserted before the call runs,
            // so the attempt is logged even if callGetApi throws.
            Id2 = objDAL.execute_sprc_with_return("sp_TPA_InsertServiceLog", Params_Ht);
            // Exceptions from this call and from the logging calls around it occur outside the try
            // block and propagate to the caller.
            api.callGetApi(Getentityurl, ref strResource);

            Params_Ht.Clear();
            Params_Ht.Add("@Id", Id2);
            Params_Ht.Add("@ResMessage", strResource);
            // The raw reply, empty or not, is stored against Id2 before any parsing takes place.
            objDAL.execute_sprc("SP_UpdateLogs", Params_Ht);
            GetEntity_Resp GetEntResp;

            try
            {
                // An empty reply skips parsing and leaves coverCode empty. A null reply passes
                // this check, and Json.NET then throws on it, which the catch handles.
                if (strResource != string.Empty)
                {
                    // Json.NET matches JSON keys to property names without regard to case and
                    // ignores keys that have no matching property.
                    GetEntResp = JsonConvert.DeserializeObject<GetEntity_Resp>(strResource);
                    if (GetEntResp.entityDetail != null)
                    {
                        // Only the first member is examined. A null entityDetails or an empty or
                        // null members list throws here and ends in the catch with coverCode still
                        // empty.
                        Member MemDtl = GetEntResp.entityDetail.entityDetails.members[0];
                        foreach (Benefit element in MemDtl.benefits)
                        {
                            // Lower-casing makes the match case-insensitive, and Contains allows
                            // surrounding text, so "In-Patient Hospitalization Cover" matches. The
                            // first match wins and the loop stops. A null benefitName or benefits
                            // list throws and falls to the catch.
                            if (element.benefitName.ToLower().Contains("in-patient hospitalization"))
                            {
                                rs.coverCode = element.benefitCode;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {

                // Only the exception message is logged, against the inbound row Id.
                Params_Ht.Clear();
                Params_Ht.Add("@Id", Id);
                Params_Ht.Add("@ResMessage", e.Message);
                objDAL.execute_sprc("SP_UpdateLogs", Params_Ht);
            }
            finally
            {
                // Runs on success and after the catch. It logs the returned object as JSON, such
                // as {"coverCode":""} when nothing matched.
                Params_Ht.Clear();
                Params_Ht.Add("@Id", Id);
                Params_Ht.Add("@ResMessage", JsonConvert.SerializeObject(rs));
                objDAL.execute_sprc("SP_UpdateLogs", Params_Ht);
            }
            return rs;

        }
    }


    /// <summary>
    /// Inside this namespace the name Attribute resolves to this class rather than
    /// System.Attribute. Because the class has no properties, Json.NET drops any JSON content
    /// mapped to it.
    /// </summary>
    public class Attribute
    {
    }

    public class BasicdetailAttribute
    {
    }

    public class Benefit
    {
        public string benefitCode { get; set; }
        public string benefitName { get; set; }
    }

    public class ChildRow
    {
    }

    /// <summary>
    /// Amounts and dates stay strings here; nothing in this code parses them.
    /// </summary>
    public class CollectionDetail
    {
        public string chequeType { get; set; }
        public string collectionMode { get; set; }
        public string transactionReferenceNumber { get; set; }
        public string instrumentNumber { get; set; }
        public string collectionDate { get; set; }
        public string collectionAmount { get; set; }
        public string collectionSource { get; set; }
        public string instrumentAmount { get; set; }
        public string premiumToCollect { get; set; }
        public string receiptNumber { get; set; }
        public List<CollectionDetails> collectionDetails { get; set; }
    }

    public class CollectionDetails
    {
        public string name { get; set; }
        public string value { get; set; }
    }

    public class Column
    {
        public string name { get; set; }
        public string value { get; set; }
    }

    /// <summary>
    /// Properties typed object accept any JSON value, including null, nested objects or arrays.
    /// </summary>
    public class ContactDetail
    {
        public string typeOfContact { get; set; }
        public string effectiveDate { get; set; }
        public string addressLine1 { get; set; }
        public string addressLine2 { get; set; }
        public object addressLine3 { get; set; }
        public string pinCode { get; set; }
        public string districtCode { get; set; }
        public string cityCode { get; set; }
        public string stateCode { get; set; }
        public string countryCode { get; set; }
        public object telephoneNumber { get; set; }
        public string mobileNumber { get; set; }
        public object faxNumber { get; set; }
        public string whatsappNumber { get; set; }
        public string email1 { get; set; }
        public object email2 { get; set; }
        public object email3 { get; set; }
    }

    public class DiagnosticCentreDetails
    {
        public object dcid { get; set; }
        public object dcName { get; set; }
        public object dccity { get; set; }
        public object dcState { get; set; }
        public object dcAdress { get; set; }
        public object dcPinCode { get; set; }
        public object dcCategory { get; set; }
    }

    /// <summary>
    /// GetData reads only entityDetails.members from this level of the reply.
    /// </summary>
    public class EntityDetail
    {
        public EntityDetails entityDetails { get; set; }
        public PremiumDetail premiumDetails { get; set; }
        public object paymentCycles { get; set; }
    }

    /// <summary>
    /// Of all these properties, GetData uses only members.
    /// </summary>
    public class EntityDetails
    {
        public object flag { get; set; }
        public string productCode { get; set; }
        public string productName { get; set; }
        public object userCode { get; set; }
        public string policyBranch { get; set; }
        public string policyTermUnit { get; set; }
        public string policyInceptionDate { get; set; }
        public object premiumDepositMode { get; set; }
        public string policyStatus { get; set; }
        public string policySubStatus { get; set; }
        public object premiumFrequency { get; set; }
        public string proposalNumber { get; set; }
        public object policyNumber { get; set; }
        public string policyExpiryDate { get; set; }
        public string policyTerm { get; set; }
        public object baseCurrencyRate { get; set; }
        public object baseCurrency { get; set; }
        public object premiumCurrencyRate { get; set; }
        public object premiumCurrency { get; set; }
        public object entityType { get; set; }
        public object suppressFlag { get; set; }
        public ProposerAddress proposerAddress { get; set; }
        public List<BasicdetailAttribute> basicdetailAttribute { get; set; }
        public List<object> paymentInfo { get; set; }
        public List<Relation> relations { get; set; }
        public List<Member> members { get; set; }
        public List<object> documents { get; set; }
        public List<Requirement> requirements { get; set; }
        public object policyPaymentCycleDetails { get; set; }
        public object notes { get; set; }
        public object endorsementDetails { get; set; }
        public List<CollectionDetail> collectionDetail { get; set; }
        public object roleCode { get; set; }
        public object groupPolicyNumber { get; set; }
        public object categoryNumber { get; set; }
        public object groupPolicyHolderName { get; set; }
        public object groupPolicyholderCode { get; set; }
        public object hrGridType { get; set; }
        public object groupPolicyStartDate { get; set; }
        public object groupPolicyEndDate { get; set; }
        public string strCompany { get; set; }
        public string strCountry { get; set; }
        public string strLOB { get; set; }
        public string strState { get; set; }
        public string strProduct { get; set; }
        public string strProductId { get; set; }
        public string strProductName { get; set; }
        public string strBranchCode { get; set; }
        public object internalRequestRef { get; set; }
        public string issueFlag { get; set; }
        public string registeredPlanName { get; set; }
        public string issueQuoteFlag { get; set; }
        public string issueQuoteConfirmFlag { get; set; }
        public object externalRequestKey { get; set; }
    }

    public class MedicalDetail
    {
        public string medicalTestNumber { get; set; }
        public string appointmentCode { get; set; }
        public string appointmentDate { get; set; }
        public string status { get; set; }
        public string testType { get; set; }
        public string tpaName { get; set; }
        public string tpaRegistrationId { get; set; }
        public List<MedicalTestFollowUpDetail> medicalTestFollowUpDetails { get; set; }
        public List<TestDetail> testDetails { get; set; }
        public DiagnosticCentreDetails diagnosticCentreDetails { get; set; }
    }

    public class MedicalTestFollowUpDetail
    {
        public string ppcFromStatus { get; set; }
        public string ppcToStatus { get; set; }
        public string fromDate { get; set; }
        public string toDate { get; set; }
        public string latestIndicator { get; set; }
    }

    /// <summary>
    /// GetData reads only benefits, and only from the first member in the list.
    /// </summary>
    public class Member
    {
        public object deleteIndicator { get; set; }
        public string inceptionDate { get; set; }
        public string grosspremium { get; set; }
        public string netpremium { get; set; }
        public string loading { get; set; }
        public string discount { get; set; }
        public string expiryDate { get; set; }
        public Party party { get; set; }
        public List<MemberDetail> memberDetails { get; set; }
        public List<Questionnaire> questionnaire { get; set; }
        public object additionalQuestionnaire { get; set; }
        public List<Benefit> benefits { get; set; }
        public List<Requirement> requirement { get; set; }
        public List<MedicalDetail> medicalDetails { get; set; }
        public List<object> medicalDigitization { get; set; }
        public UpsellDetails upsellDetails { get; set; }
        public object upsellPropensityDetails { get; set; }
        public List<MemberStatusHistoryDetail> member_status_history_details { get; set; }
    }

    public class MemberDetail
    {
        public string name { get; set; }
        public string value { get; set; }
        public object multisetAttribute { get; set; }
    }

    public class MemberStatusHistoryDetail
    {
        public string member_status { get; set; }
        public string member_substatus { get; set; }
        public string effective_date { get; set; }
        public string user { get; set; }
        public string remarks { get; set; }
    }

    public class MultiSetAttribute
    {
        public string setNo { get; set; }
        public List<Attribute> attributes { get; set; }
    }

    public class Party
    {
        public string indvOrOrg { get; set; }
        public string partyCode { get; set; }
        public string initial { get; set; }
        public string firstName { get; set; }
        public object middleName { get; set; }
        public string lastName { get; set; }
        public object otherName { get; set; }
        public string businessName { get; set; }
        public string dateofBirth { get; set; }
        public object citizenshipId { get; set; }
        public string sex { get; set; }
        public string nationality { get; set; }
        public string occupation { get; set; }
        public object parentPartyCode { get; set; }
        public string effectiveDate { get; set; }
        public object company { get; set; }
        public string fullName { get; set; }
        public string partyStatus { get; set; }
        public List<ContactDetail> contactDetails { get; set; }
        public List<PartyDetail> partyDetails { get; set; }
    }

    public class PartyDetail
    {
        public Attribute attributes { get; set; }
        public List<MultiSetAttribute> multiSetAttribute { get; set; }
    }

    /// <summary>
    /// The type refers to itself, so nested premiumDetails arrays deserialize to any depth as
    /// name/value pairs.
    /// </summary>
    public class PremiumDetail
    {
        public string name { get; set; }
        public string value { get; set; }
        public List<PremiumDetail> premiumDetails { get; set; }
    }

    public class ProposerAddress
    {
        public List<ContactDetail> contactDetails { get; set; }
    }

    public class Questionnaire
    {
        public string code { get; set; }
        public string name { get; set; }
        public string value { get; set; }
    }

    public class Relation
    {
        public string role { get; set; }
        public Party party { get; set; }
        public List<RelationAttribute> relationAttribute { get; set; }
    }

    public class RelationAttribute
    {
        public string name { get; set; }
        public string value { get; set; }
    }


    /// <summary>
    /// Has the same shape as Requirements; the requirement lists on EntityDetails and Member use
    /// this type.
    /// </summary>
    public class Requirement
    {
        public List<Row> rows { get; set; }
    }

    public class Requirements
    {
        public List<Row> rows { get; set; }
    }

    /// <summary>
    /// GetData never checks responseCode, so an error reply without entityDetail just yields an
    /// empty coverCode.
    /// </summary>
    public class Response
    {
        public string responseCode { get; set; }
        public string responseMessage { get; set; }
        public List<Message> messages { get; set; }
    }

    public class Message
    {
        public string messageCode { get; set; }
        public string messageType { get; set; }
        public string messageDescription { get; set; }
    }


    /// <summary>
    /// Top-level type passed to JsonConvert.DeserializeObject; its two properties map to the
    /// reply's entityDetail and response keys.
    /// </summary>
    public class GetEntity_Resp
    {
        public EntityDetail entityDetail { get; set; }
        public Response response { get; set; }
    }

    /// <summary>
    /// ChildRow has no properties, so any child-row content is dropped during deserialization.
    /// </summary>
    public class Row
    {
        public List<Column> columns { get; set; }
        public List<ChildRow> childRows { get; set; }
    }

    public class TestDetail
    {
        public string testCategory { get; set; }
        public List<object> testIds { get; set; }
    }

    public class UpsellDetails
    {
        public string upsellSumInsured { get; set; }
        public string upsellNetPremium { get; set; }
        public string upsellGrossPremium { get; set; }
    }
    /// <summary>
    /// Return value of GetData, serialized as JSON with a single coverCode property, as the
    /// contract's response format specifies.
    /// </summary>
    public class ResponseStruct
    {
        public string coverCode { get; set; }
    }
}
