/*
 * Holds a DepoKodu, a DepoAdi and three int balances; nothing here derives ToplamBakiye from the
 * other two, so whoever fills it keeps them in step.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Web;

namespace Britevan.Center.RestApi.Models.Stok
{
    public class DepoBilgisiModel
    {
        /// <summary>
        /// DepoKodu is a non-nullable Int16, so an omitted value binds to 0 and valid values run
        /// from -32768 to 32767.
        /// </summary>
        [Required(ErrorMessage = "Depo Kodu boş geçilemez...")]
        public Int16 DepoKodu { get; set; }
        [Required(ErrorMessage = "Depo Adı boş geçilemez...")]
        [StringLength(150, ErrorMessage = "Depo Adı max. 150 karakter olmalıdır.")]
        public string DepoAdi { get; set; }
        public int StokBakiye { get; set; }
        public int TeshirBakiye { get; set; }
        public int ToplamBakiye { get; set; }
    }
}
