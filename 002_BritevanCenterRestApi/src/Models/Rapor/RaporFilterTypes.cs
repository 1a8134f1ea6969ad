/*
 * Describes one report filter element. Json.NET skips every property here when it is null, so an
 * element with only ElementType and Name set serializes as just those two keys.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Web;

namespace Britevan.Center.RestApi.Models.Rapor
{
    public class RaporFilterTypes
    {
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string ElementType { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string Name { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string Key { get; set; }

        /// <summary>
        /// Only a null Values is omitted; an empty list is still written as an empty array.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public List<string> Values { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string EventId { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string DefaultValue { get; set; }
    }
}
