/*
 * Row of StokKodu, SeriNo, Pin and UserName with a non-nullable Tarih that defaults to
 * DateTime.MinValue.
 */
using System;

namespace Britevan.Center.RestApi.Models.Ozel
{
    public class ExportMukerrerModel
    {
        public string StokKodu {get;set;}
        public string SeriNo { get; set; }
        public string Pin { get; set; }
        public string UserName { get; set; }
        public DateTime Tarih { get; set; }
    }
}
