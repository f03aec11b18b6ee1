/*
 * Sends an SMS by posting URL-encoded form fields to a gateway whose address and credentials come
 * from secrets supplied once at startup. Initialize must run before any send, because every secret
 * property reads through GetSecrets, which throws when nothing has been stored.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Web;
using TalriNex.Infrastructure.AWS;

namespace TalriNex.Models
{
    public static class clsSMS
    {
        private static SecretData? _secrets;

        public static void Initialize(SecretData secrets)
        {
            ArgumentNullException.ThrowIfNull(secrets);
            _secrets = secrets;
        }

        private static SecretData GetSecrets()
            => _secrets ?? throw new InvalidOperationException(
                   "clsSMS has not been initialized. Call clsSMS.Initialize(secrets) during application startup.");

        private static string SMS_PASSWORD => GetSecrets().SMS_PASSWORD;
        private static string SMS_TEMPLATE => GetSecrets().SMS_TEMPLATE;
        private static string SMS_SENDER => GetSecrets().SMS_SENDER;
        private static string SMS_URL => GetSecrets().SMS_URL;

        public static string sendMessage(string phoneNo, string message)
        {
            string SMS_message = "";

            // This sets the TLS version for the whole process, not only for this request.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

            StreamWriter myWriter = null;
            // The message is percent-escaped here, while the other fields go through UrlPathEncode
            // below.
            message = Uri.EscapeDataString(message);

            // Secrets are read here, outside the try blocks, so a missing Initialize call throws
            // out of sendMessage instead of returning text.
            string urlData = "?" + "username=" + HttpUtility.UrlPathEncode("ralrinor.in") + "&password=" + HttpUtility.UrlPathEncode(SMS_PASSWORD) +
            "&source=" + HttpUtility.UrlPathEncode(SMS_SENDER) + "&dmobile=" + HttpUtility.UrlPathEncode(phoneNo) + "&dlttempid=" + HttpUtility.UrlPathEncode(SMS_TEMPLATE) + "&message=" + message;
            // The same parameter string is appended to the URL and also written as the request
            // body.
            HttpWebRequest objRequest = (HttpWebRequest)WebRequest.Create(SMS_URL + urlData);
            objRequest.Method = "POST";
            objRequest.ContentLength = Encoding.UTF8.GetByteCount(urlData);
            objRequest.ContentType = "application/x-www-form-urlencoded";

            try
            {
                myWriter = new StreamWriter(objRequest.GetRequestStream());
                myWriter.Write(urlData);
            }
            catch (Exception e)
            {
                return e.Message;
            }
            finally
            {
                if (myWriter != null)
                    myWriter.Close();
            }

            try
            {
                HttpWebResponse objResponse = (HttpWebResponse)objRequest.GetResponse();
                using (StreamReader sr = new StreamReader(objResponse.GetResponseStream()))
                {
                    SMS_message = sr.ReadToEnd();
                }
            }
            catch (Exception e)
            {
                // Both failure paths return the exception message and success returns the
                // gateway's raw response, so the result alone does not mark success or failure.
                return e.Message;
            }

            return SMS_message;
        }

        private static readonly System.Net.Http.HttpClient _httpClient = new();

        /// <summary>
        /// Adds nothing beyond sendMessage; the text is sent unchanged.
        /// </summary>
        public static string sendStudentLoginMessage(string phoneNo, string message)
        {
            return sendMessage(phoneNo, message);
        }
    }
}
