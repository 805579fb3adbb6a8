/*
 * Extracts tooltip text from the JSON body of a RestException. Only one specific error id yields a
 * message. Any other id, an unparsable body or any exception gives false with an empty message.
 */
#region

using IMOpenAPI;
using Newtonsoft.Json;
using LanroVel.Inspector;
using System;
using System.IO;

#endregion

namespace MiroRel.Util
{
    public class RestApiMessage
    {
        public static bool GetRestAPIMsg(RestException ex, out string tooltipMsg)
        {
            tooltipMsg = string.Empty;

            try
            {
                ExceptionContent exceptObj = null;

                using (JsonReader r = new JsonTextReader(new StringReader(ex.Content)))
                {
                    JsonSerializer s = new JsonSerializer();
                    exceptObj = s.Deserialize<ExceptionContent>(r);
                }

                if (exceptObj != null)
                {
                    string ids = exceptObj.id.Substring(0, 2);

                    if (exceptObj.id == "29e6bfdb-a317-4b07-93e4-d36877a88b56")
                    {
                        // The message is the error's own text, plus the first sub-result's when
                        // present: message A with sub-result B gives "A - B.".
                        tooltipMsg += exceptObj.message;

                        if (exceptObj.subResults != null && exceptObj.subResults.Count > 0)
                        {
                            tooltipMsg += " - " + exceptObj.subResults[0].message + ".";
                        }

                        return true;
                    }
                }

                return false;
            }
            catch (Exception)
            {
            }

            return false;
        }
    }
}
