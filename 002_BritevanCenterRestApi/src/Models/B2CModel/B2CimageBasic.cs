/*
 * Describes one image by id, url, alt and title, with an optional order.
 */
using System.ComponentModel.DataAnnotations;
using System.Web;

namespace Britevan.Center.RestApi.Models.B2CModel
{
    public class B2CimageBasic
    {
        /// <summary>
        /// [Key] makes id the identifying property.
        /// </summary>
        [Key]
        public long id { get; set; }
        public int? order { get; set; }
        public string url { get; set; }
        public string alt { get; set; }
        public string title { get; set; }
    }
}
