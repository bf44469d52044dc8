using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Brimerel.Chromeleon.Discovery.Common.Logging
{
    /// <summary>
    /// One entry of the detailed discovery log, written as a JSON text by Serialize.
    /// </summary>
    public class DiscoveryLoggerMessage
    {
        public string Host { get; set; }

        public string Id { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public LogAction LogAction { get; set; }

        public string Message { get; set; }

        public string Type { get; set; }

        public string Serialize() => JsonConvert.SerializeObject(this, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
    }
}
