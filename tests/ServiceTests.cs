/*
 * Exercises Service1 end to end over HTTP and checks what it writes to the ServiceLog table.
 * Service opens its own WebServiceHost on port 8081 once, fetches getCoverCode for a policy
 * number, and reads the newest ServiceLog rows from the MySQL database named by DBConnection.
 * Tests compare the exact JSON text and run one at a time because the assembly disables
 * parallelization, so no other test's rows fall between a call and the log read after it.
 */
using MySqlConnector;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Net;
using System.ServiceModel.Web;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GetCoverCode.Tests
{
    // Calls Service1 over HTTP as IIS, or host/, serves it, on a port of the tests' own.
    public static class Service
    {
        /// <summary>
        /// This runs on first use of Service, and the host is never closed here, so it serves every
        /// test for the life of the process.
        /// </summary>
        static readonly WebServiceHost host = Open();

        static WebServiceHost Open()
        {
            WebServiceHost opened = new WebServiceHost(typeof(Service1), new Uri("http://localhost:8081/GetCoverCode/Service1.svc"));
            opened.Open();
            return opened;
        }

        public static string GetCoverCode(string policyNumber)
        {
            using (WebClient client = new WebClient())
            {
                return client.DownloadString(host.BaseAddresses[0] + "/getCoverCode?value=" + policyNumber);
            }
        }

        // The ResMessage of the newest ServiceLog rows, newest first.
        public static List<string> LastResMessages(int count)
        {
            List<string> messages = new List<string>();
            using (MySqlConnection con = new MySqlConnection(ConfigurationManager.ConnectionStrings["DBConnection"].ConnectionString))
            using (MySqlCommand cmd = new MySqlCommand("SELECT ResMessage FROM ServiceLog ORDER BY Id DESC LIMIT " + count, con))
            {
                con.Open();
                using (MySqlDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        messages.Add(reader.GetString(0));
                    }
                }
            }
            return messages;
        }
    }

    public class GetCoverCodeTests
    {
        [Fact]
        public void CoverCodeIsTheFirstInPatientHospitalizationBenefitCode()
        {
            Assert.Equal("{\"coverCode\":\"IPH01\"}", Service.GetCoverCode("P1001"));
        }

        [Fact]
        public void EachCallLogsItsRequestAndTheGetEntityRequest()
        {
            string answer = Service.GetCoverCode("P1001");
            List<string> messages = Service.LastResMessages(2);
            using (WebClient client = new WebClient())
            {
                // The newest row must match the body from the getEntity setting's URL plus P1001,
                // fetched again here, and the row before it must match the service's answer.
                Assert.Equal(client.DownloadString(ConfigurationManager.AppSettings["getEntity"] + "P1001"), messages[0]);
            }
            Assert.Equal(answer, messages[1]);
        }
    }

    public class CoverCodeRuleTests
    {
        const string NoCoverCode = "{\"coverCode\":\"\"}";

        [Fact]
        public void MemberWithoutInPatientHospitalizationGetsNoCoverCode()
        {
            Assert.Equal(NoCoverCode, Service.GetCoverCode("P1002"));
        }

        [Fact]
        public void UnknownPolicyGetsNoCoverCode()
        {
            Assert.Equal(NoCoverCode, Service.GetCoverCode("P9999"));
        }

        [Fact]
        public void EntityWithoutMembersIsCaughtAndItsAnswerLogged()
        {
            Assert.Equal(NoCoverCode, Service.GetCoverCode("P1003"));
            Assert.Equal(NoCoverCode, Service.LastResMessages(2)[1]);
        }
    }
}
