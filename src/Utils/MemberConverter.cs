/*
 * Reads a Member from JSON in two steps: the serializer fills every matching property on a new
 * Member, then Status is overwritten from the isActive field. isActive is read as a string, so
 * both 1 and "1" select the first status text and any other value, including true, selects the
 * second. Writing throws NotSupportedException.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Registry_Management.Models;
using System;

namespace Registry_Management.Utils
{
    public class MemberConverter : JsonConverter<Member>
    {
        public override Member ReadJson(JsonReader reader, Type objectType, Member existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var jsonObject = JObject.Load(reader);

            // Deserialize the object normally
            Member member = new Member();
            // Populate uses the serializer passed in, so its settings and converters apply to the
            // properties.
            serializer.Populate(jsonObject.CreateReader(), member);

            // Manually handle the "isActive" property
            bool isActiveValue = jsonObject.GetValue("isActive").ToObject<string>() == "1" ;

            // Map isActive to Status
            member.Status = isActiveValue ? "Ενεργός" : "Μη ενεργός";

            return member;
        }

        public override void WriteJson(JsonWriter writer, Member value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }
    }
}
