// Stand-in for the Jayrock.Json library, which no package registry serves. It holds only the
// members the Event project calls and hands the JSON work on to Newtonsoft.Json.
using Newtonsoft.Json.Linq;

namespace Jayrock.Json
{
    /// <summary>A parsed JSON object; a missing key reads as null.</summary>
    public class JsonObject
    {
        private readonly JObject cObject;

        public JsonObject(JObject vObject)
        {
            cObject = vObject;
        }

        public object this[string vKey]
        {
            get { return JsonValue.From(cObject[vKey]); }
        }

        public override string ToString()
        {
            return cObject.ToString(Newtonsoft.Json.Formatting.None);
        }
    }

    /// <summary>A parsed JSON array.</summary>
    public class JsonArray
    {
        private readonly JArray cArray;

        public JsonArray(JArray vArray)
        {
            cArray = vArray;
        }

        public int Length
        {
            get { return cArray.Count; }
        }

        public object this[int vIndex]
        {
            get { return JsonValue.From(cArray[vIndex]); }
        }

        public override string ToString()
        {
            return cArray.ToString(Newtonsoft.Json.Formatting.None);
        }
    }

    internal static class JsonValue
    {
        /// <summary>
        /// Objects and arrays come back wrapped; a string, number or boolean as its .NET value, so
        /// Convert.ToString and Convert.ToInt32 read it; null and a missing key as null.
        /// </summary>
        internal static object From(JToken vToken)
        {
            if (vToken is JObject)
                return new JsonObject((JObject)vToken);
            if (vToken is JArray)
                return new JsonArray((JArray)vToken);
            if (vToken is JValue)
                return ((JValue)vToken).Value;
            return null;
        }
    }
}

namespace Jayrock.Json.Conversion
{
    public static class JsonConvert
    {
        /// <summary>Writes compact JSON, e.g. {"Success":"1","data":""}.</summary>
        public static string ExportToString(object vValue)
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(vValue, Newtonsoft.Json.Formatting.None);
        }

        /// <summary>Parses text as a JsonObject or a JsonArray; other text throws.</summary>
        public static T Import<T>(string vText)
        {
            object lValue = JsonValue.From(Newtonsoft.Json.Linq.JToken.Parse(vText));
            if (!(lValue is T))
            {
                throw new Newtonsoft.Json.JsonException("Expected " + typeof(T).Name + " in " + vText);
            }
            return (T)lValue;
        }
    }
}
