/*
 * Plain classes with no data-contract attributes, so DataContractSerializer, where used, includes
 * all of their public read/write properties. StokFiyatDTO groups StokFiyatListesiDTO rows in
 * Fiyats.
 */
using System;
using System.Collections.Generic;

namespace Britevan.Netsis.Services.DTO
{
    public class StokFiyatListesiDTO
    {
        public string StokKodu { get; set; }

        public string AlisSatis { get; set; }

        public decimal Fiyat1 { get; set; }

        public decimal Fiyat2 { get; set; }

        public decimal Fiyat3 { get; set; }

        public decimal Fiyat4 { get; set; }

        public int FiyatDovizTipi { get; set; }

        public DateTime BaslangicTarihi { get; set; }

        public DateTime BitisTarihi { get; set; }

        public string FiyatKodu { get; set; }

    }

    public class StokFiyatDTO
    {
        public string FiyatKodu { get; set; }

        public string Aciklama { get; set; }

        /// <summary>
        /// Each row also carries its own FiyatKodu, and nothing here keeps it equal to the parent's
        /// FiyatKodu.
        /// </summary>
        public List<StokFiyatListesiDTO> Fiyats { get; set; }

    }
}
