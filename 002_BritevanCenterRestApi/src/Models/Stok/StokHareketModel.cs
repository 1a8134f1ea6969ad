/*
 * Describes one stock movement row with document, price, quantity, currency and branch data plus
 * its serial rows. The file also holds the Oznitelik key-value pair and StokRegionModel, the
 * element type of StokGrupKod1ListModel.Regions.
 */
using System;
using System.Collections.Generic;
using System.Web;

namespace Britevan.Center.RestApi.Models.Stok
{
    public class StokHareketModel
    {
        public Int32 Id { get; set; }
        public DateTime Tarih { get; set; }
        public string FisNo { get; set; }
        public string Tip { get; set; }
        public decimal Fiyat { get; set; }
        /// <summary>
        /// GirisMiktari, CikisMiktari, Miktar and Bakiye are independent decimals; nothing here
        /// computes one from another, so they hold whatever the filler supplied.
        /// </summary>
        public decimal GirisMiktari { get; set; }
        public decimal CikisMiktari { get; set; }
        public decimal Miktar { get; set; }
        public decimal Bakiye { get; set; }
        public string Aciklama { get; set; }
        public string Depo { get; set; }
        public string PlasiyerKodu { get; set; }
        public string ProjeKodu { get; set; }
        public string BelgeTipi { get; set; }
        public decimal Maliyet { get; set; }
        public string DovizTipi { get; set; }
        public decimal DovizFiyat { get; set; }
        public int SirketKodu { get; set; }
        public int SubeKodu { get; set; }
        public string FaturaTip { get; set; }
        public string Sube { get; set; }

        /// <summary>
        /// Stays null rather than empty until assigned.
        /// </summary>
        public List<StokSeriDbModel> stokSeris { get; set; }
    }

    public class Oznitelik
    {
        public string Key { get; set; }
        public string Value { get; set; }

        /// <summary>
        /// KeyId and ValueId are nullable, so a pair can carry Key and Value text without ids.
        /// </summary>
        public int? KeyId { get; set; }
        public int? ValueId { get; set; }
    }
    #region Custom Models
    /// <summary>
    /// A region name with an image string and a RegionStatus flag that is false when omitted.
    /// </summary>
    public class StokRegionModel
    {
        public string Region { get; set; }
        public string RegionImage { get; set; }
        public bool RegionStatus { get; set; }
    }
    #endregion

}
