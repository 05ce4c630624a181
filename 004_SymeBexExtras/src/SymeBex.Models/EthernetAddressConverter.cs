/*
 * Converts an EthernetAddress to and from one JSON string by way of IPEndPoint. The name is not
 * written, so an address read back has an empty name.
 */
using System;
using System.Net;
using Newtonsoft.Json;

namespace SymeBex.Models
{
    /// <summary>
    /// Reads and writes an EthernetAddress as the "address:port" text that discovery records carry.
    /// </summary>
    public class EthernetAddressConverter : JsonConverter<EthernetAddress>
    {
        public override EthernetAddress ReadJson(JsonReader reader, Type objectType, EthernetAddress existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // A null or non-string token yields a null address.
            string text = reader.Value as string;
            if (string.IsNullOrEmpty(text))
                return null;

            // Throws on malformed text; text without a port gives port 0.
            IPEndPoint endPoint = IPEndPoint.Parse(text);
            return new EthernetAddress(endPoint.Address, endPoint.Port);
        }

        public override void WriteJson(JsonWriter writer, EthernetAddress value, JsonSerializer serializer)
            => writer.WriteValue(new IPEndPoint(value.Address, value.Port).ToString());
    }
}
