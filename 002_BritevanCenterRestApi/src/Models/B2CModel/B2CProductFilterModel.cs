using Newtonsoft.Json;
using System.Collections.Generic;
using System.Web;

namespace Britevan.Center.RestApi.Models.B2CModel
{
    /// <summary>
    /// Product filter made of attribute name/value lists.
    /// </summary>
    public class B2CProductFilterModel
    {
        /// <summary>
        /// The list is serialized with the default handling.
        /// </summary>
        [JsonProperty("attributes")]
        public List<B2CFilterAttribute> attributes { get; set; }
    }

    /// <summary>
    /// A single attribute name together with the values accepted for it.
    /// </summary>
    public class B2CFilterAttribute
    {
        public string name { get; set; }
        public List<string> values { get; set; }
    }
}
