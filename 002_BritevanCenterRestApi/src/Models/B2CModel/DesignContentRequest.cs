/*
 * Describes one content entry of a design, linked by DesignId, with its type, order, label and
 * active flag.
 */
using System.Web;

namespace Britevan.Center.RestApi.Models.B2CModel
{
    public class DesignContentRequest
    {
        public long Id { get; set; }
        public long DesignId { get; set; }
        public int ContentType { get; set; }
        public int ContentOrder { get; set; }
        public bool Active { get; set; }
        public string ContentLabel { get; set; }
    }
}
