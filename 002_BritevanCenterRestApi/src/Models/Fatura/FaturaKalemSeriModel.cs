/*
 * Models a serial-number record for an invoice item. It holds an id, serial and stock codes, an
 * optional stock movement link, date, quantity, warehouse, descriptions, audit fields, a transfer
 * flag, company and branch codes, and an optional expiry date. Validation comes from
 * DataAnnotations: SeriNo and StokKodu are required and length-capped, and the description texts
 * allow at most 50 characters.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Britevan.Center.RestApi.Models.Fatura
{
    public class FaturaKalemSeriModel
    {
        [Required(ErrorMessage = "Id boş geçilemez...")]
        public int Id { get; set; }

        [Required(ErrorMessage = "SeriNo boş geçilemez...")]
        [StringLength(50, ErrorMessage = "SeriNo max. 50 karakter olmalıdır.")]
        public string SeriNo { get; set; }

        [Required(ErrorMessage = "StokKodu boş geçilemez...")]
        [StringLength(35, ErrorMessage = "StokKodu max. 35 karakter olmalıdır.")]
        public string StokKodu { get; set; }
        /// <summary>
        /// StokHareketId is nullable, so a serial need not be tied to a stock movement.
        /// </summary>
        public Nullable<int> StokHareketId { get; set; }

        public System.DateTime Tarih { get; set; }

        [StringLength(50, ErrorMessage = "Aciklama1 max. 50 karakter olmalıdır.")]
        public string Aciklama1 { get; set; }

        [StringLength(50, ErrorMessage = "Aciklama2 max. 50 karakter olmalıdır.")]
        public string Aciklama2 { get; set; }

        /// <summary>
        /// GCKod holds at most one character. A longer value fails validation, while null passes.
        /// </summary>
        [StringLength(1, ErrorMessage = "GCKod max. 1 karakter olmalıdır.")]
        public string GCKod { get; set; }

        public decimal Miktar { get; set; }
        /// <summary>
        /// DepoKodu is a short, so warehouse codes must fit between -32768 and 32767.
        /// </summary>
        public short DepoKodu { get; set; }

        [StringLength(50, ErrorMessage = "Aciklama3 max. 50 karakter olmalıdır.")]
        public string Aciklama3 { get; set; }
        /// <summary>
        /// The registration and correction timestamps are nullable and stay null until set.
        /// KayitYapan and DuzeltmeYapan are unconstrained strings.
        /// </summary>
        public Nullable<System.DateTime> KayitTarihi { get; set; }

        public string KayitYapan { get; set; }
        public Nullable<System.DateTime> DuzeltmeTarihi { get; set; }

        public string DuzeltmeYapan { get; set; }
        public bool Aktarildi { get; set; }
        public int SirketKodu { get; set; }
        public int SubeKodu { get; set; }
        /// <summary>
        /// A nullable expiry date, so items without one keep null instead of DateTime.MinValue.
        /// </summary>
        public Nullable<System.DateTime> SonKullanmaTarihi { get; set; }
    }
}
