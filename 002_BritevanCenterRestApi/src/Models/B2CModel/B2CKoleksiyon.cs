/*
 * Holds one collection record with a ParentId link, an order and image fields, and a handle URL.
 * It also holds a nested B2CKoleksiyonAdiRowsDto that carries a location, a title and a subtitle.
 */
using System;
using System.Web;

namespace Britevan.Center.RestApi.Models.B2CModel
{
    public class B2CKoleksiyonDTO
    {
        public long Id { get; set; }
        public long ParentId { get; set; }
        public Guid FirmaGuid { get; set; }
        public string KoleksiyonAdi { get; set; }
        public string Etiketler { get; set; }
        public string ResimUrl { get; set; }
        /// <summary>
        /// Sira is nullable, so a record can have none. The nullable BedenRehberiId may likewise be
        /// absent.
        /// </summary>
        public int? Sira { get; set; }
        public string GosterimYeri { get; set; }
        public long? BedenRehberiId { get; set; }
        public string ThumbnailUrl { get; set; }
        public bool Aktif { get; set; }
        public string HandleUrl { get; set; }

        /// <summary>
        /// Null unless assigned, because this DTO does not create it.
        /// </summary>
        public B2CKoleksiyonAdiRowsDto KoleksiyonAdiRows { get; set; }
        public int ChildrenOrderType { get; set; }
        public string SubTitle { get; set; }
        public string TextShownPlace { get; set; }
    }

    public class B2CKoleksiyonAdiRowsDto
    {
        public int location { get; set; }
        public string title { get; set; }
        public string subTitle { get; set; }
    }
}
