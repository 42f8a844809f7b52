/*
 * A Json.NET converter for bool values that accepts strings, integers or real JSON booleans.
 * Strings "1" and "0" map directly, other strings go through Boolean.TryParse so "true" or "False"
 * work in any case, and anything else throws JsonSerializationException with a fixed message.
 * Writing emits the plain value through the serializer.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace Registry_Management.Utils
{
    internal class BoolConverter : JsonConverter<bool>
    {
        public override bool ReadJson(JsonReader reader, Type objectType, bool existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            JToken token = JToken.Load(reader);

            if (token.Type == JTokenType.String)
            {
                if (token.ToString() == "1")
                    return true;
                else if (token.ToString() == "0")
                    return false;
                else if (Boolean.TryParse(token.ToString(), out bool result))
                    return result;
                else
                    throw new JsonSerializationException("Προέκυψε κάποιο σφάλμα");
            }
            else if (token.Type == JTokenType.Integer)
            {
                // Any non-zero integer is true, e.g. 2 or -1; only 0 gives false.
                return token.Value<int>() != 0;
            }
            else
            {
                // Reached for JSON booleans and other token types; ToObject decides, and a type it
                // cannot convert throws.
                return token.ToObject<bool>();
            }
        }

        public override void WriteJson(JsonWriter writer, bool value, JsonSerializer serializer)
        {
            serializer.Serialize(writer, value);
        }
    }
}
