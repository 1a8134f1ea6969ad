/*
 * Holds paging, a free-text Search and optional filters. The nullable Aktif and date fields let a
 * caller leave any of those filters unset.
 */
using System;
using System.Web;

namespace Britevan.Center.RestApi.Models.B2CModel
{
    public class B2CKuponSearchRequest
    {
        public Guid FirmaGuid { get; set; }
        public int PlatformId { get; set; }
        public int ApiId { get; set; }
        public int Skip { get; set; }
        public int Take { get; set; }
        public string Search { get; set; }
        public bool? Aktif { get; set; }
        public DateTime? BaslangicTarihi { get; set; }
        public DateTime? BitisTarihi { get; set; }
    }
}
