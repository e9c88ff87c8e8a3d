/*
 * Fetches the URL with a GET and passes the body back, decoded as UTF-8, through the ref
 * parameter.
 */
using System.Net;
using System.Text;

namespace GetCoverCode
{
    public class APIRequest
    {
        public void callGetApi(string url, ref string response)
        {
            using (WebClient client = new WebClient())
            {
                client.Encoding = Encoding.UTF8;
                response = client.DownloadString(url);
            }
        }
    }
}
