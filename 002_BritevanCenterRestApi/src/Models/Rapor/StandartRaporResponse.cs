/*
 * Report response whose null members are omitted on serialization, so one object can carry filter
 * definitions, or columns with data.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Web;

namespace Britevan.Center.RestApi.Models.Rapor
{   
    public class StandartRaporResponse
    {
        /// <summary>
        /// ReportType lists Filter and Report, while Type below is a plain string, so its value is
        /// not limited to these names.
        /// </summary>
        public enum ReportType
        {
            Filter,
            Report
        }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string Type { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public List<RaporFilterTypes> Filter { get; set; }

        /// <summary>
        /// Columns and Data are untyped objects that are written according to their runtime type.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public object Columns { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public object Data { get; set; }
    }
}
