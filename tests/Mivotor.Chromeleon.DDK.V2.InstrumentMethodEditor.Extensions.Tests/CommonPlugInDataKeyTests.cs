/*
 * Pins the value rules of CommonPlugInDataKey: two ordered, case-sensitive parts, a default
 * instance that is invalid yet still compares without throwing, and null parts rejected by the
 * constructor. The first test uses the key as the lookup for shared plug-in data, so two plug-ins
 * that build equal keys reach the same entry.
 */
using System;
using Mivotor.Chromeleon.DDK.V2.Host;
using Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions.CommonPlugInData;
using Xunit;

namespace Mivotor.Chromeleon.DDK.V2.InstrumentMethodEditor.Extensions.Tests
{
    public class CommonPlugInDataKeyTests
    {
        [Fact]
        public void PlugInsShareDataUnderEqualKeys()
        {
            ICommonPlugInData data = new Mivotor.Chromeleon.DDK.V2.Host.CommonPlugInData();
            data.SetData(new CommonPlugInDataKey("Pump", "Gradient"), "shared");
            Assert.Equal("shared", data.TryGetObject<string>(new CommonPlugInDataKey("Pump", "Gradient")));
            // The same two strings in swapped order are a different key, so nothing is found.
            Assert.False(data.ContainsData(new CommonPlugInDataKey("Gradient", "Pump")));
            // A default key is refused by ContainsData with ArgumentNullException.
            Assert.Throws<ArgumentNullException>(() => data.ContainsData(default(CommonPlugInDataKey)));
        }

        [Fact]
        public void KeysAreEqualOnlyWhenDriverIdAndKeyMatch()
        {
            var key = new CommonPlugInDataKey("Pump", "Gradient");
            Assert.Equal(key, new CommonPlugInDataKey("Pump", "Gradient"));
            // Case matters: "gradient" differs from "Gradient".
            Assert.NotEqual(key, new CommonPlugInDataKey("Pump", "gradient"));
            Assert.NotEqual(key, new CommonPlugInDataKey("Gradient", "Pump"));
            // Swapped parts yield the same hash while the keys stay unequal, so the hash does not
            // depend on part order.
            Assert.Equal(key.GetHashCode(), new CommonPlugInDataKey("Gradient", "Pump").GetHashCode());
            // A string that looks like the key's text is never equal to it.
            Assert.False(key.Equals("DriverId = Pump, Key = Gradient"));
        }

        [Fact]
        public void DefaultKeyIsInvalidAndComparesWithoutThrowing()
        {
            var empty = default(CommonPlugInDataKey);
            Assert.False(empty.IsValid);
            // An empty driver id makes a key invalid, while an empty key part is still valid.
            Assert.False(new CommonPlugInDataKey("", "Gradient").IsValid);
            Assert.True(new CommonPlugInDataKey("Pump", "").IsValid);
            // Two default keys are equal and share a hash, even though both parts are unset.
            Assert.True(empty.Equals(default(CommonPlugInDataKey)));
            Assert.False(empty.Equals(new CommonPlugInDataKey("Pump", "Gradient")));
            Assert.False(new CommonPlugInDataKey("Pump", "Gradient").Equals(empty));
            Assert.Equal(empty.GetHashCode(), default(CommonPlugInDataKey).GetHashCode());
        }

        [Fact]
        public void ConstructorRejectsNullParts()
        {
            Assert.Equal("driverId", Assert.Throws<ArgumentNullException>(() => new CommonPlugInDataKey(null, "Gradient")).ParamName);
            Assert.Equal("key", Assert.Throws<ArgumentNullException>(() => new CommonPlugInDataKey("Pump", null)).ParamName);
        }
    }
}
