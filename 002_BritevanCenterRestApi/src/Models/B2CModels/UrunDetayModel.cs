/*
 * Nested data shapes with UrunDetayModel at the root, holding lists of UrunResim, tag strings,
 * UrunAllSecenekDto entries and UrunAllPlatformDto entries. Each UrunAllSecenekDto can carry
 * UrunSecenekModel attributes. Each UrunAllPlatformDto nests one category mapping, one brand
 * mapping, a list of code mappings and a list of variant prices. None of the types contain logic;
 * they are tied together only by containment and by matching UrunId, VaryasyonId and platform
 * values.
 */
using System.Collections.Generic;

namespace Britevan.Center.RestApi.Models.B2CModels
{
    public class UrunDetayModel
    {
        public long Id { get; set; }
        public string StokKodu { get; set; }
        public string UrunAdi { get; set; }
        public int KategoriId { get; set; }
        public string KategoriAdi { get; set; }
        public int MarkaId { get; set; }
        public string MarkaAdi { get; set; }
        public string Cinsiyet { get; set; }
        public decimal ListeFiyati { get; set; }
        public decimal SatisFiyati { get; set; }
        /// <summary>
        /// Resims and Etikets have no initializer and start null, unlike Secenekler, so readers
        /// must null-check them before iterating.
        /// </summary>
        public List<UrunResim> Resims { get; set; }
        public List<string> Etikets { get; set; }
        public string Barkod { get; set; }
        public int Bakiye { get; set; }
        public int Desi { get; set; }
        public bool Aktif { get; set; }
        public bool Secenekli { get; set; }
        public string Aciklama { get; set; }
        public int KdvOrani { get; set; }
        /// <summary>
        /// Starts as an empty list, so a foreach over Secenekler works on a freshly built instance;
        /// Platforms below has no initializer and starts null.
        /// </summary>
        public List<UrunAllSecenekDto> Secenekler { get; set; } = new List<UrunAllSecenekDto>();
        public List<UrunAllPlatformDto> Platforms { get; set; }
        public string HandleUrl { get; set; }
        /// <summary>
        /// Defaults to 2 when the caller never sets it, so an object initializer that omits it
        /// still reads 2 rather than 0.
        /// </summary>
        public int GarantiSuresi { get; set; } = 2;
    }

    /// <summary>
    /// Pairs an int Sira with one image string; nothing here sorts a list of these, so consumers
    /// must order them if order matters.
    /// </summary>
    public class UrunResim
    {
        public int Sira { get; set; }
        public string Resim { get; set; }
    }

    /// <summary>
    /// Holds images in five fixed slots, Resim1 to Resim5, instead of a list, so at most five
    /// images fit per entry.
    /// </summary>
    public class UrunAllSecenekDto
    {
        public int Sira { get; set; }
        public long Id { get; set; }
        public long UrunId { get; set; }
        public string VaryasyonKodu { get; set; }
        public string VaryasyonAdi { get; set; }
        public decimal SatisFiyati { get; set; }
        public string Resim1 { get; set; }
        public string Resim2 { get; set; }
        public string Resim3 { get; set; }
        public string Resim4 { get; set; }
        public string Resim5 { get; set; }
        public int Bakiye { get; set; }
        public string Barkod { get; set; }
        public int KdvOrani { get; set; }
        /// <summary>
        /// No initializer, so this list is null until assigned.
        /// </summary>
        public List<UrunSecenekModel> PlatformAttributes { get; set; }
    }

    /// <summary>
    /// Entry for one platform and one UrunId. Its ListeFiyati and SatisFiyati are separate from the
    /// root's, so each platform can carry its own prices.
    /// </summary>
    public class UrunAllPlatformDto
    {
        public long Id { get; set; }
        public int Platform { get; set; }
        public long UrunId { get; set; }
        public bool Yayin { get; set; }
        public decimal ListeFiyati { get; set; }
        public decimal SatisFiyati { get; set; }
        public int DusulecekMiktar { get; set; }
        public KategoriEslestirDto PlatformKategori { get; set; }
        public MarkaEslestirDto PlatformMarka { get; set; }
        public List<UrunPlatformEslestirDto> PlatformKodEslestir { get; set; }
        public List<VaryasyonPlatformFiyatDto> PlatformVaryasyomSatisFiyats { get; set; }
    }

    /// <summary>
    /// Identifies its variant both by VaryasyonId and by VaryasyonKodu; nothing here keeps the two
    /// consistent.
    /// </summary>
    public class VaryasyonPlatformFiyatDto
    {
        public long Id { get; set; }
        public int Platform { get; set; }
        public long VaryasyonId { get; set; }
        public string VaryasyonKodu { get; set; }
        public decimal SatisFiyati { get; set; }
    }

    /// <summary>
    /// Maps the local int KategoriId to a PlatformKategoriId held as a string, so non-numeric ids
    /// from the other side fit unchanged.
    /// </summary>
    public class KategoriEslestirDto
    {
        public int Id { get; set; }
        public int KategoriId { get; set; }
        public int Platform { get; set; }
        public string PlatformKategoriId { get; set; }
        public string PlatformKategoriAdi { get; set; }
    }

    /// <summary>
    /// Same shape as KategoriEslestirDto, applied to MarkaId and PlatformMarkaId.
    /// </summary>
    public class MarkaEslestirDto
    {
        public int Id { get; set; }
        public int MarkaId { get; set; }
        public int Platform { get; set; }
        public string PlatformMarkaId { get; set; }
        public string PlatformMarkaAdi { get; set; }
    }

    public class UrunPlatformEslestirDto
    {
        public long Id { get; set; }
        /// <summary>
        /// Named PlatformId here, while sibling types use Platform. VaryasyonId is nullable, so a
        /// row can map the UrunId alone.
        /// </summary>
        public int PlatformId { get; set; }
        public long UrunId { get; set; }
        public long? VaryasyonId { get; set; }
        public string PlatformStockCode { get; set; }
        public string StokKodu { get; set; }
        public string VaryasyonKodu { get; set; }
    }
}
