/*
 * Main record keyed by a required CariKodu, with a Resim byte array, nullable dates such as
 * IseGirisTarihi and DogumTarihi, many optional length-capped text fields and a CocukDurumu flag.
 * It can carry one PersonelEvrakModel and one PersonelEsCocuk alongside, each holding its own
 * CariKodu under the same 15-character cap. Only CariKodu is required here, and every other string
 * passes when null.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Britevan.Center.RestApi.Models.Kernel
{
    public class PersonelModel
    {
        [Required(ErrorMessage = "Cari Kodu boş geçilemez.")]
        [StringLength(15, ErrorMessage = "Cari Kodu en fazla 15 karakter olabilir.")]
        public string CariKodu { get; set; }

        /// <summary>
        /// Resim is carried in JSON as a base64 string, and nothing here limits its size.
        /// </summary>
        public byte[] Resim { get; set; }

        public DateTime? IseGirisTarihi { get; set; }

        public DateTime? IstenCikisTarihi { get; set; }

        public DateTime? DogumTarihi { get; set; }

        [StringLength(50, ErrorMessage = "Doğum Yeri en fazla 50 karakter olabilir.")]
        public string DogumYeri { get; set; }

        /// <summary>
        /// One character at most: any single character passes and two fail; MedeniDurum below
        /// follows the same rule.
        /// </summary>
        [StringLength(1, ErrorMessage = "Cinsiyet en fazla 1 karakter olabilir.")]
        public string Cinsiyet { get; set; }

        [StringLength(1, ErrorMessage = "Medeni Durum en fazla 1 karakter olabilir.")]
        public string MedeniDurum { get; set; }

        [StringLength(20, ErrorMessage = "Tahsil Durumu en fazla 20 karakter olabilir.")]
        public string TahsilDurum { get; set; }

        [StringLength(500, ErrorMessage = "Açıklama en fazla 500 karakter olabilir.")]
        public string Aciklama { get; set; }

        [StringLength(50, ErrorMessage = "Kayıt Yapan en fazla 50 karakter olabilir.")]
        public string KayitYapan { get; set; }

        public DateTime? KayitTarihi { get; set; }

        [StringLength(50, ErrorMessage = "Düzeltme Yapan en fazla 50 karakter olabilir.")]
        public string DuzeltmeYapan { get; set; }

        public DateTime? DuzeltmeTarihi { get; set; }

        [StringLength(100, ErrorMessage = "Ad Soyad en fazla 100 karakter olabilir.")]
        public string AdSoyad { get; set; }

        /// <summary>
        /// Eleven characters at most; only length is checked, so letters pass as long as the count
        /// fits.
        /// </summary>
        [StringLength(11, ErrorMessage = "T.C. Kimlik Numarası en fazla 11 karakter olabilir.")]
        public string TCNo { get; set; }

        [StringLength(5, ErrorMessage = "Kan Grubu en fazla 5 karakter olabilir.")]
        public string KanGrubu { get; set; }

        /// <summary>
        /// A bool left out of the input reads as false.
        /// </summary>
        public bool CocukDurumu { get; set; }

        public DateTime? EvlilikTarihi { get; set; }

        [StringLength(150, ErrorMessage = "Mezun Olduğu Bölüm en fazla 150 karakter olabilir.")]
        public string MezunOlduguBolum { get; set; }

        [StringLength(50, ErrorMessage = "Yabancı Dil en fazla 50 karakter olabilir.")]
        public string YabanciDil { get; set; }

        [StringLength(250, ErrorMessage = "Sertifikalar en fazla 250 karakter olabilir.")]
        public string Sertifikalar { get; set; }

        /// <summary>
        /// Allows 11 characters, one more than Telefon in PersonelEsCocuk.
        /// </summary>
        [StringLength(11, ErrorMessage = "Telefon en fazla 11 karakter olabilir.")]
        public string Telefon { get; set; }

        [StringLength(50, ErrorMessage = "Instagram en fazla 50 karakter olabilir.")]
        public string Instagram { get; set; }

        [StringLength(50, ErrorMessage = "Facebook en fazla 50 karakter olabilir.")]
        public string Facebook { get; set; }

        [StringLength(500, ErrorMessage = "Sağlık Notları en fazla 500 karakter olabilir.")]
        public string SaglikNotlari { get; set; }

        /// <summary>
        /// Both nested records are optional and may be null. ASP.NET Core model validation checks
        /// their own attributes when they are present, but Validator.TryValidateObject run on this
        /// object alone does not descend into them.
        /// </summary>
        public PersonelEvrakModel personelEvrak { get; set; }

        public PersonelEsCocuk personelEsCocuk { get; set; }
    }
}
