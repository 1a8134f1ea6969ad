/*
 * Identifies the firm, platform and API whose Marka list is requested.
 */
using System;
using System.Web;

namespace Britevan.Center.RestApi.Models.B2CModel
{
    public class B2CMarkaListRequest
    {
        public Guid FirmaGuid { get; set; }
        public int PlatformId { get; set; }
        public int ApiId { get; set; }
    }
}
