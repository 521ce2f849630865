/*
 * Sends a blocking GET request to a fixed HTTPS address and reads the UTF-8 response body line by
 * line to the end of the stream, discarding every line it reads.
 */
using Foundation;
using System.Net;
using System.IO;
using System.Text;

namespace Selvotia
{
    public class HttpClientPractice
    {
        public HttpClientPractice()
        {
        }
        public static void test(){
            HttpWebRequest objHttp = (HttpWebRequest)WebRequest.Create("https://www.google.com/");
            using(HttpWebResponse res = (HttpWebResponse)objHttp.GetResponse()){
                Stream resSt = res.GetResponseStream();
                using(StreamReader sr = new StreamReader(resSt, Encoding.UTF8)){
                    // ReadLine returns null at the end of the stream, which ends the loop.
                    string line=sr.ReadLine();
                    while(line!=null){
                        line=sr.ReadLine();
                    }
                    sr.Close();
                }
            }
        }
    }
}
