/*
 * Tests two Newtonsoft.Json converters from Registry_Management.Utils. MemberConverter, used while
 * the member list reply is read, must turn the isActive text into the status text and keep the
 * other fields. BoolConverter must read both text and number tokens as booleans but throw on text
 * it does not know.
 */
using Newtonsoft.Json;
using Registry_Management.Models;
using Registry_Management.Utils;
using System.Collections.Generic;
using Xunit;

namespace Registry_Management.Tests
{
    public class ConverterTests
    {
        [Fact]
        public void MemberListGetsStatusFromIsActive()
        {
            // Read as Repository.GetAllMembers reads the getAllMembers reply.
            string json = "[{\"MemberNumber\":1,\"LastName\":\"Smith\",\"isActive\":\"1\"},{\"MemberNumber\":2,\"isActive\":\"0\"}]";
            var members = JsonConvert.DeserializeObject<List<Member>>(json, new JsonSerializerSettings
            {
                Converters = new List<JsonConverter> { new MemberConverter() }
            });

            Assert.Equal("Smith", members[0].LastName);
            // "1" must become the active status text and "0" the inactive one, the same two
            // strings the rest of the program compares against.
            Assert.Equal("Ενεργός", members[0].Status);
            Assert.Equal(2, members[1].MemberNumber);
            Assert.Equal("Μη ενεργός", members[1].Status);
        }

        [Fact]
        public void BoolConverterReadsTextAndNumbersAndRefusesOtherText()
        {
            var converter = new BoolConverter();

            Assert.True(JsonConvert.DeserializeObject<bool>("\"1\"", converter));
            Assert.False(JsonConvert.DeserializeObject<bool>("\"0\"", converter));
            Assert.True(JsonConvert.DeserializeObject<bool>("\"true\"", converter));
            // A bare number other than 0 or 1 is expected to read as true rather than be refused.
            Assert.True(JsonConvert.DeserializeObject<bool>("2", converter));
            // Unknown text must fail with a JsonSerializationException instead of quietly giving
            // false.
            Assert.Throws<JsonSerializationException>(() => JsonConvert.DeserializeObject<bool>("\"yes\"", converter));
        }
    }
}
