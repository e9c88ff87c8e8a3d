// Stands in for IIS, which hosts Service1.svc in production and can't be had here:
// opens a WebServiceHost for Service1 at the address the service logs as its own, until Enter.
using System;
using System.ServiceModel.Web;

namespace GetCoverCode
{
    class Program
    {
        static void Main()
        {
            WebServiceHost host = new WebServiceHost(typeof(Service1), new Uri("http://localhost:8080/GetCoverCode/Service1.svc"));
            host.Open();
            Console.WriteLine("Serving http://localhost:8080/GetCoverCode/Service1.svc/getCoverCode?value=...; Enter stops it.");
            // Blocks the main thread while the host serves requests on its own threads, until
            // Enter is pressed.
            Console.ReadLine();
            host.Close();
        }
    }
}
