/*
 * Row mapping a ProductId under a PlatformId and ApiId to one HandleUrl string; nothing here
 * prevents duplicate rows for the same ProductId.
 */
using System;

namespace Britevan.Center.RestApi.Models.WebModels
{
    public class B2CPlatformHandleUrls
    {
        public long Id { get; set; }
        public Guid FirmaGuid { get; set; }
        public int PlatformId { get; set; }
        public int ApiId { get; set; }
        public long ProductId { get; set; }
        public string HandleUrl { get; set; }
    }
}
