/*
 * Pairs an item Guid with two nullable decimal amounts, and either amount may be absent.
 */
using System;
using System.Web;

namespace Britevan.Center.RestApi.Models.B2CModel
{
    public class B2CPlatformValue
    {
        public Guid itemGuid { get; set; }
        public decimal? indirimTutar { get; set; }
        public decimal? gorunenFiyat { get; set; }
    }
}
