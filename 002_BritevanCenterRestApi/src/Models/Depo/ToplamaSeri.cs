/*
 * A serial entry held in the Seris lists of several Depo models. It carries both a DBID and an Id,
 * a decimal Miktar, three free-text fields, a nullable SonKullanmaTarihi and a per-item lowercase
 * totalCount.
 */
using System;

namespace Britevan.Center.RestApi.Models.Depo
{
    public class ToplamaSeri
    {
        public int DBID { get; set; }
        public int Id { get; set; }
        public string SeriNo { get; set; }
        public decimal Miktar { get; set; }
        public string Aciklama1 { get; set; }
        public string Aciklama2 { get; set; }
        public string Aciklama3 { get; set; }
        public int SayimId { get; set; }
        public int totalCount { get; set; }
        public DateTime? SonKullanmaTarihi { get; set; }
    }


}
