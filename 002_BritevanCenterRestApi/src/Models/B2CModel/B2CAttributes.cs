/*
 * Groups attribute values under a named, ordered attribute, and each value carries its own count,
 * description and favorite flag.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Web;

namespace Britevan.Center.RestApi.Models.B2CModel
{
    public class B2CAttributes
    {
        public int Order { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Null until a caller assigns it, because nothing here creates the list.
        /// </summary>
        public List<B2CAttributeValue> Values { get; set; }
    }

    public class B2CAttributeValue
    {
        public string Value { get; set; }
        public int Count { get; set; }
        public string Description { get; set; }
        public bool Favorite { get; set; }
    }
}
