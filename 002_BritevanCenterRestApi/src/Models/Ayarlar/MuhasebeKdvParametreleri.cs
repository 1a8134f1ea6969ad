/*
 * Holds two KDV shapes: MuhasebeKdvParametreleri carries account codes per SirketKodu, SubeKodu,
 * KdvTipi and rate, while MuhasebeKdvParametreDTO is a flatter row keyed by rate.
 */
using System.ComponentModel.DataAnnotations;

namespace Britevan.Center.RestApi.Models.Ayarlar
{
    public class MuhasebeKdvParametreleri
    {
        public int SirketKodu { get; set; }
        public int SubeKodu { get; set; }
        public string KdvTipi { get; set; }
        public decimal KdvOrani { get; set; }
        public string HesaplananKdvHesabi { get; set; }
        public string IndirilecekKdvHesabi { get; set; }
    }

    public class MuhasebeKdvParametreDTO
    {
        /// <summary>
        /// [Key] makes the rate the row identity, and decimal equality ignores scale, so 18 and
        /// 18.00 count as the same key.
        /// </summary>
        [Key]
        public decimal KdvOrani { get; set; }
        public string HesaplananKdv { get; set; }
        public string HesaplananKdvAciklama { get; set; }
        public string IndirilecekKdv { get; set; }
        public string IndirilecekKdvAciklama { get; set; }
        /// <summary>
        /// Every new instance starts with "X".
        /// </summary>
        public string Sil { get; set; } = "X";
    }
}
