/*
 * A read-side view of a kasa: code, name, last carry-over and currency information.
 */
using System.ComponentModel.DataAnnotations;
using System.Web.Http.Description;
using System;

namespace Britevan.Center.RestApi.Models.Kasa
{
    public class KasaRehberModel
    {
        
        public string KasaKodu { get; set; }
        
        public string KasaAdi { get; set; }
        public DateTime? SonDevirTarihi { get; set; }
        public decimal SonDevirTutari { get; set; }        
        public bool DovizliKasa { get; set; }
        /// <summary>
        /// These are strings here, while KasaModel holds DovizTipi and DovizDegerTipi as ints, so
        /// filling one model from the other needs a conversion.
        /// </summary>
        public string DovizTuru { get; set; }
        public string DovizDegerTipi { get; set; }
        public decimal DovizDevirTutari { get; set; }
    }
}
