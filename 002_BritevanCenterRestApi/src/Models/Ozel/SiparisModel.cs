/*
 * Order header with dates, customer code and name, a count, a total and its SiparisHareketModel
 * lines. UrunAdedi, ToplamUcret and Tutar are not computed here; they hold whatever the sender
 * sets.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Web;

namespace Britevan.Center.RestApi.Models.Ozel
{
    public class SiparisModel
    {
        public string SiparisNo { get; set; }
        public DateTime Tarih { get; set; }
        public DateTime KayitTarihi { get; set; }
        public string CariKodu { get; set; }
        public string CariIsmi { get; set; }
        public int UrunAdedi { get; set; }
        public decimal ToplamUcret { get; set; }
        public List<SiparisHareketModel> SiparisKalemleri { get; set; }
    }

    public class SiparisHareketModel
    {
        /// <summary>
        /// StokKodu is the only validated line field, and a null, empty or whitespace code fails
        /// Required.
        /// </summary>
        [Required]
        public string StokKodu { get; set; }
        public string StokAdi { get; set; }
        public decimal Adet { get; set; }
        public decimal BirimFiyat { get; set; }
        public decimal Tutar { get; set; }
    }
}
