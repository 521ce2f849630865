/*
 * Sends a JSON payload to a fixed remote endpoint and turns the reply into a JSONObject or an
 * error string. Post builds the request with CreateBasicHttpRequest, writes the body, reads the
 * response, and routes request-phase failures through one of the two FormatMessageOfWebException
 * overloads. The reply is read as UTF-8 text whose first line is a marker that is consumed in
 * every case: the literal ERROR means the rest of the text is the error message, and any other
 * first line means the rest is parsed as JSON. The single-argument Post discards both the parsed
 * result and the error.
 */
using Selvotia.Core;
using System;
using System.Text;
using Travis.IO;
using System.Net;
using System.IO;


namespace Selvotia.Application
{
    /// <summary>
    /// Create HTTP Request &amp; parse JSON result data by using the user service API.  
    /// </summary>
    public class SelvotiaUserService
    {
        /// <summary>
        /// Prefix for every call; the method name passed to Post is appended as is and becomes the
        /// last part of the path.
        /// </summary>
        private const string BASE_URI = "https://userservice.example/license/";

        /// <summary>
        /// Post data by POST method
        /// </summary>
        public static void Post(string method, JSONObject content)
        {
            // The result and the message are dropped, so callers of this overload cannot see
            // whether the call succeeded.
            string errorMessage;
            Post(method, content, out errorMessage);
        }

        /// <summary>
        /// Returns null whenever errorMessage ends up null-or-empty-checked as set; for an ERROR
        /// reply the message is whatever follows the marker line and may be empty.
        /// </summary>
        public static JSONObject Post(string method, JSONObject content, out string errorMessage)
        {
            // content must not be null; if its text is empty, CreateBasicHttpRequest makes a
            // bodiless GET instead of a POST.
            string posString = content.ToString();
            byte[] postData;
            HttpWebRequest request = CreateBasicHttpRequest(BASE_URI + method, posString, out postData);

            HttpWebResponse response = null;
            errorMessage = null;
            try
            {
                // postData is null only in the GET case, where HttpWebRequest does not allow a
                // request body.
                if (postData != null)
                {
                    var requestStream = request.GetRequestStream();
                    requestStream.Write(postData, 0, postData.Length);
                }
                // GetResponse throws WebException for 4xx and 5xx replies, so the status check
                // below only sees codes that did not throw, such as 204 or a 3xx that is returned
                // because redirects are disabled.
                response = (HttpWebResponse)request.GetResponse();

                if (response.StatusCode != HttpStatusCode.OK)
                    errorMessage = FormatMessageOfWebException(request, response);
            }
            catch (IOException ex)
            {
                errorMessage = ex.Message;
            }
            catch (WebException ex)
            {
                errorMessage = FormatMessageOfWebException(request, ex);
            }
            // Request-phase errors stop here, before the response stream is touched; response may
            // still be null at this point.
            if (!string.IsNullOrEmpty(errorMessage))
                return null;


            //後はJSONが帰ってくるので、TravisのJSONクラスにパースしてもらい、JSONObjectにして戻す。
            StreamReader reader = null;
            try
            {
                Stream resStream = response.GetResponseStream();
                reader = new System.IO.StreamReader(resStream, System.Text.Encoding.UTF8);
                string responseHeader = reader.ReadLine();
                if (responseHeader == "ERROR")
                {
                    errorMessage = reader.ReadToEnd();
                    return null;
                }
                else
                {
                    // The tokener reads on from the reader's current position, so the JSON must
                    // begin on the second line of the reply.
                    return new JSONObject(new JSONTokener(reader));
                }
            }
            catch (Exception e)
            {
                // Covers both stream read failures and JSON parse errors; the fixed prefix marks
                // them as read-phase errors.
                errorMessage = "ErrorMessage.NetworkStreamReadError1 " + e.Message;
                return null;
            }
            finally
            {
                // Closing the StreamReader also closes the response stream it wraps.
                if (reader != null)
                    reader.Close();
            }
        }
        /// <summary>
        /// Chooses GET or POST by whether postString has any text, and hands back the UTF-8 body
        /// bytes through postData so Post writes exactly ContentLength bytes.
        /// </summary>
        private static HttpWebRequest CreateBasicHttpRequest(string uri, string postString, out byte[] postData)
        {
            HttpWebRequest webRequest = (HttpWebRequest)WebRequest.Create(uri);
            if (String.IsNullOrEmpty(postString))
            {
                webRequest.Method = "GET";
                postData = null;
            }
            else
            {
                webRequest.Method = "POST";
                webRequest.ContentType = "application/x-www-form-urlencoded";
                postData = Encoding.UTF8.GetBytes(postString);
            }

            webRequest.AllowAutoRedirect = false;
            webRequest.Proxy = WebRequest.DefaultWebProxy;
            webRequest.ProtocolVersion = HttpVersion.Version11;
            webRequest.KeepAlive = true;
            // Timeout is in milliseconds: 15 * 1000 gives 15 seconds.
            webRequest.Timeout = 15 * 1000;
            webRequest.Accept = "text/plain";
            // ContentLength counts UTF-8 bytes, not characters; a two-character string with one
            // accented letter gives 3.
            if (postData != null)
                webRequest.ContentLength = postData.Length;

            return webRequest;

        }

        /// <summary>
        /// Maps transport failures to short texts: connect and name-resolution failures give
        /// CannotReachServer, timeouts give Timeout, and any other status gives the exception
        /// message with the status name in parentheses, such as "... (TrustFailure)".
        /// </summary>
        private static string FormatMessageOfWebException(HttpWebRequest request, WebException ex)
        {
            var status = ex.Status;

            if (WebExceptionStatus.ConnectFailure == status || WebExceptionStatus.NameResolutionFailure == status)
                return String.Format("CannotReachServer", request.RequestUri.Host);
            else if (WebExceptionStatus.Timeout == status)
                return "Timeout";
            else
                return String.Format("{0} ({1})", ex.Message, status.ToString());
        }
        /// <summary>
        /// Builds the message for a reply that arrived without throwing but with a status other
        /// than 200; if building it throws, a fixed fallback text is returned instead.
        /// </summary>
        private static string FormatMessageOfWebException(HttpWebRequest request, HttpWebResponse response)
        {
            try
            {
                var status = response.StatusCode;
                int statusNum = (int)status;
                return String.Format("HttpError", statusNum, status.ToString(), request.RequestUri.ToString());
            }
            catch (Exception)
            {
                return "Network Error(001)";
            }
        }

    }

}
