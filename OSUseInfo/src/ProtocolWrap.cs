/*
 * JSON helpers built on DataContractJsonSerializer. Object2Json writes an object into a memory
 * stream and decodes the bytes as UTF-8. Json2Objec does the reverse: it encodes a string as UTF-8
 * and reads a T back from it.
 */
using System.Runtime.Serialization.Json;
using System.IO;
using System.Text;

namespace OSUseInfo
{
    // Simple JSON serialize/deserialize helpers.
    public class ProtocolWrap
    {
        // Convert object to JSON (UTF-8 string).
        public static string Object2Json(object jsonEntity)
        {
            string jsonString = "";
            // A null object produces an empty string instead of a serializer error.
            if (jsonEntity == null)
            {
                return jsonString;
            }
            using (MemoryStream ms = new MemoryStream())
            {
                try
                {
                    // The serializer is built from the runtime type, so a derived instance is
                    // written with its own members.
                    DataContractJsonSerializer serializer = new DataContractJsonSerializer(jsonEntity.GetType());
                    serializer.WriteObject(ms, jsonEntity);
                    jsonString = Encoding.UTF8.GetString(ms.ToArray());
                }
                catch (System.Exception ex)
                {
                    throw ex;
                }
            }
            return jsonString;
        }
        /// <summary>
        /// Deserialize a UTF-8 JSON string into an object instance.
        /// </summary>
        public static T Json2Objec<T>(string jsonString)
        {
            // An empty string returns default(T), which is null for reference types; a null string
            // fails the first test and then throws NullReferenceException at Equals.
            if (jsonString == "" || jsonString.Equals(""))
            {
                return default(T);
            }
            MemoryStream ms = new MemoryStream(Encoding.UTF8.GetBytes(jsonString));
            try
            {
                DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(T));
                return (T)serializer.ReadObject(ms);
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (ms != null)
                {
                    ms.Dispose();
                }
            }
        }
    }
}
