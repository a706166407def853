/*
 * Sends one form-encoded POST to the card at the given host on port 8080 and returns the reply as
 * a string that starts with Result: or Error:, never throwing. The dictionary is serialised to
 * JSON and sent as the data field next to the type field.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net;
using System.IO;
using Newtonsoft.Json;

namespace adc
{
    class HttpHelper
    {
        public static string Post(string ip, string typeVal, Dictionary<string,object> keyValuePairs)
        {
            try
            {
                ip = string.Format("http://{0}:8080/php/ADCard28712", ip);
                HttpWebRequest request = WebRequest.Create(ip) as HttpWebRequest;
                request.Method = "post";
                request.ContentType = "application/x-www-form-urlencoded";

                string res = "type={0}&data={1}";
                if (keyValuePairs == null)
                    keyValuePairs = new Dictionary<string, object>();
                string jsonStr = JsonConvert.SerializeObject(keyValuePairs);
                // The log shows the JSON unescaped; only the body built on the next line is
                // URL-escaped.
                WUtilitiesV01.WLogs.WLog.Instance.Info($"Post:{ip}\t{string.Format(res, typeVal, jsonStr)}");
                res = string.Format(res, typeVal, Uri.EscapeDataString(jsonStr));
                byte[] sent = Encoding.UTF8.GetBytes(res);
                // The length must match the UTF-8 bytes written, not the character count.
                request.ContentLength = sent.Length;
                using (Stream sw = request.GetRequestStream())
                {
                    sw.Write(sent, 0, sent.Length);

                }

                using (WebResponse response = request.GetResponse())
                {
                    using (StreamReader sr = new StreamReader(response.GetResponseStream()))
                    {
                        string str = sr.ReadToEnd();
                        return "Result:" + str;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, including an HTTP error status that makes GetResponse throw, comes
                // back as text, so the caller only sees the Error: prefix.
                WUtilitiesV01.WLogs.WLog.Instance.Error(ex, "post结果");
                return "Error:" + ex.Message;
            }
        }

    }
}
