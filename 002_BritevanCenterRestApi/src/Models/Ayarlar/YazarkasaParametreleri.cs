/*
 * Settings model for one SirketKodu and SubeKodu. It holds two parallel connection groups, the
 * plain one and the Terazi one, each with model, connection type, IP address and port, COM port
 * and baud rate. It also carries receipt options, a decimal limit and ParaCekmece settings. No
 * property is validated.
 */
using System;

namespace Britevan.Center.RestApi.Models.Ayarlar
{
    public class YazarkasaParametreleri
    {
        public int Id { get; set; }
        public bool YazarkasaBaglantisiVarMi { get; set; }
        public string YazarkasaModeli { get; set; }
        public string FiscalId { get; set; }
        public string BaglantiTipi { get; set; }
        public string IpAdres { get; set; }
        /// <summary>
        /// IpPort, ComPort and BaudRate are stored side by side with no range checks, and the
        /// BaglantiTipi string is unconstrained, so nothing here keeps them consistent.
        /// </summary>
        public int IpPort { get; set; }
        public string ComPort { get; set; }
        public int BaudRate { get; set; }
        public bool OtoBaglan { get; set; }
        public string GonderilecekFiyat { get; set; }
        public string GonderilecekDepartman { get; set; }
        public string GonderilecekBarkod { get; set; }
        public string FisBasimTuru { get; set; }
        public int SirketKodu { get; set; }
        public int SubeKodu { get; set; }
        public Guid Guid { get; set; }
        public decimal FisLimiti { get; set; }//Bu tutarın üzerindeki tüm ödemelerde Müşterinin kimlik/vergi numarasının zorunlu olarak Banka Kartı POS`una veya Yazar Kasa ekranına girilmesi zorunlu tutulmuştur.
        public bool TeraziBaglantisiVarMi { get; set; }
        public string TeraziModeli { get; set; }
        /// <summary>
        /// The Terazi group repeats the same fields as the first group and is set independently of
        /// TeraziBaglantisiVarMi.
        /// </summary>
        public string TeraziBaglantiTipi { get; set; }
        public string TeraziIpAdres { get; set; }
        public int TeraziIpPort { get; set; }
        public string TeraziComPort { get; set; }
        public int TeraziBaudRate { get; set; }
        public bool KrediKartiSadecePesin { get; set; }
        public bool ParaCekmece { get; set; }
        public string ParaCekmecePath { get; set; }
    }
}
