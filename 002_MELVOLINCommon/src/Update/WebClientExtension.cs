/*
 * Fetches a URL as a string and deserializes it as JSON into the requested type.
 */
using System;
using System.Net;
using System.Web;
using System.Web.Script.Serialization;

namespace MELVOLIN.Common.Update
{
    public static class WebClientExtension
    {
        public static T DownloadObject<T>(this WebClient client, string jsonRequestUrl)
        {
            try
            {
                var str = client.DownloadString(jsonRequestUrl);
                var ser = new JavaScriptSerializer();
                return ser.Deserialize<T>(str);
            }
            catch (Exception exc)
            {
                // Any network or parse failure is swallowed and returns default(T), which is null
                // for class types, so callers must check for it.
                return default(T);
            }
        }
    }
}
