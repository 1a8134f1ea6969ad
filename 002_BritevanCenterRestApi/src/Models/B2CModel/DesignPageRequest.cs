/*
 * Describes a design page for an ApiId with page and device ints, a title, tags, an active flag
 * and an optional ContentWitdh.
 */
using System.Web;

namespace Britevan.Center.RestApi.Models.B2CModel
{
    public class DesignPageRequest
    {
        public long Id { get; set; }
        public long ApiId { get; set; }
        public int Page { get; set; }
        public int DeviceView { get; set; }
        public string Title { get; set; }
        public string Tags { get; set; }
        public bool Active { get; set; }
        public int? ContentWitdh { get; set; }
    }
}
