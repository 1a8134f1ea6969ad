/*
 * Describes one payment entry as carried in HizliTahsilatModel.Odemes: a payment type, amount and
 * currency data, plus optional lists of CekDTO, SenetDTO, BorcCekDTO, BorcSenetDTO, TaksitDTO and
 * CariKefil records. The DTO classes below are reached only through those lists. Validation comes
 * only from DataAnnotations attributes. The payment type and the lists are not cross-checked, so
 * nothing ties OdemeTipi Cek to a filled Cekler list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Web.Http.Description;

namespace Britevan.Center.RestApi.Models.Kasa
{
    public class HizliSatisOdemeListModel
    {
        
        /// <summary>
        /// OdemeTipi is a non-nullable enum, so Required can never fail on it. An omitted value
        /// binds as 0, which is Nakit.
        /// </summary>
        [Required(ErrorMessage = "OdemeTipi boş geçilemez...")]
        public HizliOdemeTipi OdemeTipi { get; set; }
        public string OdemeAciklama { get; set; }
        /// <summary>
        /// RangeAttribute compares the decimal as a double: 0.01 passes, while 0 or any negative
        /// value fails with this message.
        /// </summary>
        [Required]
        [Range(0.01, double.MaxValue, ErrorMessage = "Tutar 0'dan büyük olmalıdır.")]
        public decimal Tutar { get; set; }
        /// <summary>
        /// The currency fields have no validation and default to 0. Nothing in this class derives
        /// DovizTutar from Tutar and DovizKuru.
        /// </summary>
        public int DovizTipi { get; set; }
        public decimal DovizKuru { get; set; }
        public decimal DovizTutar { get; set; }
        public string KayitAciklama { get; set; }
        public string OdemeKodu { get; set; }
        /// <summary>
        /// These lists have no initializer, so an omitted list stays null rather than empty.
        /// </summary>
        public List<CekDTO> Cekler { get; set; }
        public List<SenetDTO> Senetler { get; set; }
        public List<BorcCekDTO> BorcCekler { get; set; }
        public List<BorcSenetDTO> BorcSenetler { get; set; }


        /// <summary>
        /// Id, FaturaId and OdemeIndex are marked IgnoreApi. Nothing in this class stops a client
        /// from sending them, so any value sent arrives unchanged unless other code overwrites it.
        /// </summary>
        [ApiExplorerSettings(IgnoreApi = true)]
        public int Id { get; set; }
        [ApiExplorerSettings(IgnoreApi = true)]
        public int FaturaId { get; set; }
        [ApiExplorerSettings(IgnoreApi = true)]
        public int OdemeIndex { get; set; }
        /// <summary>
        /// Also null when omitted.
        /// </summary>
        public List<TaksitDTO> Taksit { get; set; }
        public List<CariKefil> Kefil { get; set; }

        /// <summary>
        /// Explicit int base. Values run 0 to 8 in declaration order (Nakit 0, Cek 4, Senet 5,
        /// BorcSenet 8), so inserting or reordering members changes how stored or sent numbers are
        /// read.
        /// </summary>
        public enum HizliOdemeTipi : int
        {
            Nakit,
            Kredi,
            Acik,
            Ozel,
            Cek,
            Senet,
            Banka,
            BorcCek,
            BorcSenet
        }
        
    }

    /// <summary>
    /// CekDTO is the only DTO in this file with validation attributes. Required on the non-nullable
    /// GirisTarihi, VadeTarihi, Yeri and Tutar is always met; omitted values bind as
    /// DateTime.MinValue, '\0' and 0.
    /// </summary>
    public class CekDTO
    {
        public string CekNo { get; set; }
        public string AlindiBodroNo { get; set; }
        public string VerildiBodroNo { get; set; }
        [Required]
        public DateTime GirisTarihi { get; set; }
        public DateTime? CikisTarihi { get; set; }
        public string VerilenKod { get; set; }
        public string VerilenAdi { get; set; }
        public string VerenKod { get; set; }
        public string VerenAdi { get; set; }
        [Required]
        public DateTime VadeTarihi { get; set; }
        /// <summary>
        /// Because this date is nullable, Required here does reject a missing value.
        /// </summary>
        [Required]
        public DateTime? OdemeTarihi { get; set; }
        [Required]
        public char Yeri { get; set; }
        [Required]
        public decimal Tutar { get; set; }
        public char AsilCiro { get; set; }
        public string AsilBorclu { get; set; }
        public string CekBanka { get; set; }
        public string CekSube { get; set; }
        public string Iban { get; set; }
        public char SonDurum { get; set; }
        /// <summary>
        /// Required rejects a CekSeri that is null, empty or only whitespace.
        /// </summary>
        [Required]
        public string CekSeri { get; set; }
        public string PlasiyerKodu { get; set; }
        public string ProjeKodu { get; set; }
        public string CekIl { get; set; }
        public string CekIlce { get; set; }
        public string Aciklama1 { get; set; }
        public string Aciklama2 { get; set; }
        public string Aciklama3 { get; set; }
    }

    /// <summary>
    /// Same property names and types as CekDTO, including CekNo and CekSeri, but with no validation
    /// attributes, so any field may arrive empty or at its default.
    /// </summary>
    public class SenetDTO
    {
        public string CekNo { get; set; }
        public string AlindiBodroNo { get; set; }
        public string VerildiBodroNo { get; set; }
        public DateTime GirisTarihi { get; set; }
        public DateTime? CikisTarihi { get; set; }
        public string VerilenKod { get; set; }
        public string VerilenAdi { get; set; }
        public string VerenKod { get; set; }
        public string VerenAdi { get; set; }
        public DateTime VadeTarihi { get; set; }
        public DateTime? OdemeTarihi { get; set; }
        public char Yeri { get; set; }
        public decimal Tutar { get; set; }
        public char AsilCiro { get; set; }
        public string AsilBorclu { get; set; }
        public string CekBanka { get; set; }
        public string CekSube { get; set; }
        public string Iban { get; set; }
        public char SonDurum { get; set; }
        public string CekSeri { get; set; }
        public string PlasiyerKodu { get; set; }
        public string ProjeKodu { get; set; }
        public string CekIl { get; set; }
        public string CekIlce { get; set; }
        public string Aciklama1 { get; set; }
        public string Aciklama2 { get; set; }
        public string Aciklama3 { get; set; }
    }

    /// <summary>
    /// All dates are non-nullable, so an omitted one becomes DateTime.MinValue instead of null. No
    /// field is validated.
    /// </summary>
    public class BorcCekDTO
    {
        public string CekNo { get; set; }
        public DateTime CikisTarihi { get; set; }
        public DateTime VadeTarihi { get; set; }
        public DateTime OdemeTarihi { get; set; }
        public string VerildiBodroNo { get; set; }
        public string CekBanka { get; set; }
        public char Yeri { get; set; }
        public char SonDurum { get; set; }
        public string HesapNo { get; set; }
        public string Iban { get; set; }
        public string VerilenKodu { get; set; }
        public string VerilenAdi { get; set; }		
        public string PlasiyerKodu { get; set; }
        public string ProjeKodu { get; set; }
        public string SeriNo { get; set; }
        public decimal Tutar { get; set; }
        public string Aciklama1 { get; set; }
        public string Aciklama2 { get; set; }
        public string Aciklama3 { get; set; }
        public string HizliTahsilatFisNo { get; set; }

    }

    /// <summary>
    /// Same shape as BorcCekDTO, except that SenetNo and SenetYeri stand where CekNo and CekBanka
    /// are, and it has no HesapNo, Iban or SeriNo.
    /// </summary>
    public class BorcSenetDTO
    {
        public string SenetNo { get; set; }
        public DateTime CikisTarihi { get; set; }
        public DateTime VadeTarihi { get; set; }
        public DateTime OdemeTarihi { get; set; }
        public string VerildiBodroNo { get; set; }
        public string SenetYeri { get; set; }
        public char Yeri { get; set; }
        public char SonDurum { get; set; }
        public string VerilenKodu { get; set; }
        public string VerilenAdi { get; set; }
        public string PlasiyerKodu { get; set; }
        public string ProjeKodu { get; set; }
        public decimal Tutar { get; set; }
        public string Aciklama1 { get; set; }
        public string Aciklama2 { get; set; }
        public string Aciklama3 { get; set; }
        public string HizliTahsilatFisNo { get; set; }
    }

    /// <summary>
    /// Id is a long, while TahsilatId is an int. Nothing here ties these amounts to the parent
    /// entry's Tutar.
    /// </summary>
    public class TaksitDTO
    {
        public long Id { get; set; }
        public int TahsilatId { get; set; }
        public DateTime VadeTarihi { get; set; }
        public DateTime OdemeTarihi { get; set; }
        public int TaksitSayisi { get; set; }
        public decimal TaksitTutari { get; set; }
    }

    /// <summary>
    /// Plain record with no validation; KefilEmail and KefilTelefon are unchecked strings.
    /// </summary>
    public class CariKefil
    {
        public long Id { get; set; }
        public int TahsilatId { get; set; }
        public string MusteriCariKodu { get; set; }
        public string KefilCariKodu { get; set; }
        public string KefilIsim { get; set; }
        public string KefilAdres { get; set; }
        public string KefilIlce { get; set; }
        public string KefilIl { get; set; }
        public string KefilTelefon { get; set; }
        public string KefilEmail { get; set; }
    }
}
