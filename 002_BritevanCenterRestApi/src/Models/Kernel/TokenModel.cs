/*
 * Returns an issued token string together with its expiry and a userInfo object.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;

namespace Britevan.Center.RestApi.Models.Kernel
{
    public class TokenModel
    {
        public string token { get; set; }
        /// <summary>
        /// With NullValueHandling.Ignore, Json.NET leaves tokenExpire out of the JSON entirely when
        /// it is null, instead of writing null.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public Nullable<DateTime> tokenExpire { get; set; }
        public SecurityModel userInfo { get; set; }
    }
}
