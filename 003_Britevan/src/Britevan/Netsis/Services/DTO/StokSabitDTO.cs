/*
 * Holds one StokSabitDTO record of fixed values as a wide data contract. It mixes strings, decimal
 * prices and ratios, int currency types, bool flags, and sixteen KULL fields split between double
 * and string. Every member is a [DataMember] without Name or Order, so property names are wire
 * names and are written alphabetically. Renaming or retyping any member changes the contract.
 */
using System.Runtime.Serialization;
 
namespace Britevan.Netsis.Services.DTO
{
    [DataContract]
    public class StokSabitDTO
    {
        [DataMember]
        public string StokKodu { get; set; }
 
        [DataMember]
        public string StokAdi { get; set; }
 
        /// <summary>
        /// DepoKodu is nullable here, so null marks that no value was sent, while StokHareketDTO
        /// uses a plain int.
        /// </summary>
        [DataMember]
        public int? DepoKodu { get; set; }
 
        [DataMember]
        public string OlcuBirim1 { get; set; }
 
        [DataMember]
        public string OlcuBirim2 { get; set; }
 
        [DataMember]
        public string OlcuBirim3 { get; set; }
 
        /// <summary>
        /// Pay1/Payda1 and Pay2/Payda2 are decimal pairs, and each member defaults to 0 when
        /// omitted. A Payda value of 0 may therefore just mean it was not sent.
        /// </summary>
        [DataMember]
        public decimal Pay1 { get; set; }
 
        [DataMember]
        public decimal Payda1 { get; set; }
 
        [DataMember]
        public decimal Pay2 { get; set; }
 
        [DataMember]
        public decimal Payda2 { get; set; }
 
        [DataMember]
        public decimal SatisKdvOran { get; set; }
 
        [DataMember]
        public decimal AlisKdvOran { get; set; }
 
        [DataMember]
        public string Barkod1 { get; set; }
 
        [DataMember]
        public string Barkod2 { get; set; }
 
        [DataMember]
        public string Barkod3 { get; set; }
 
        [DataMember]
        public string GrupKodu { get; set; }
 
        [DataMember]
        public string Kod1 { get; set; }
 
        [DataMember]
        public string Kod2 { get; set; }
 
        [DataMember]
        public string Kod3 { get; set; }
 
        [DataMember]
        public string Kod4 { get; set; }
 
        [DataMember]
        public string Kod5 { get; set; }
 
        /// <summary>
        /// Four SatisFiyat and four AlisFiyat members are separate fixed fields. The currency pairs
        /// below hold the type as int and the price as decimal.
        /// </summary>
        [DataMember]
        public decimal SatisFiyat1 { get; set; }
 
        [DataMember]
        public decimal SatisFiyat2 { get; set; }
 
        [DataMember]
        public decimal SatisFiyat3 { get; set; }
 
        [DataMember]
        public decimal SatisFiyat4 { get; set; }
 
        [DataMember]
        public decimal AlisFiyat1 { get; set; }
 
        [DataMember]
        public decimal AlisFiyat2 { get; set; }
 
        [DataMember]
        public decimal AlisFiyat3 { get; set; }
 
        [DataMember]
        public decimal AlisFiyat4 { get; set; }
 
        /// <summary>
        /// DovizAlisTipi and DovizSatisTipi are ints, the same type as DovizTipi on StokHareketDTO
        /// and FiyatDovizTipi on StokFiyatListesiDTO.
        /// </summary>
        [DataMember]
        public int DovizAlisTipi { get; set; }
 
        [DataMember]
        public decimal DovizAlisFiyat { get; set; }
 
        [DataMember]
        public int DovizSatisTipi { get; set; }
 
        [DataMember]
        public decimal DovizSatisFiyat { get; set; }
 
        /// <summary>
        /// Five bool flags follow. Each arrives as false when its element is missing, so false
        /// cannot be told apart from absent.
        /// </summary>
        [DataMember]
        public bool GirisSeri { get; set; }
 
        [DataMember]
        public bool CikisSeri { get; set; }
 
        [DataMember]
        public bool SeriBakiye { get; set; }
 
        [DataMember]
        public bool MiktarKadarSeri { get; set; }
 
        [DataMember]
        public bool TartiliUrun { get; set; }
 
        [DataMember]
        public string OncekiKodu { get; set; }
 
        [DataMember]
        public int RiskSuresi { get; set; }
 
        [DataMember]
        public decimal RiskAdedi { get; set; }
 
        [DataMember]
        public string UreticiKodu { get; set; }

        /// <summary>
        /// KULL1N to KULL8N are double while KULL1S to KULL8S are strings. The double members
        /// differ from the decimal prices above, so moving a value between them needs an explicit
        /// cast.
        /// </summary>
        [DataMember]
        public double KULL1N { get; set; }

        [DataMember]
        public double KULL2N { get; set; }

        [DataMember]
        public double KULL3N { get; set; }

        [DataMember]
        public double KULL4N { get; set; }

        [DataMember]
        public double KULL5N { get; set; }

        [DataMember]
        public double KULL6N { get; set; }

        [DataMember]
        public double KULL7N { get; set; }

        [DataMember]
        public double KULL8N { get; set; }

        [DataMember]
        public string KULL1S { get; set; }

        [DataMember]
        public string KULL2S { get; set; }

        [DataMember]
        public string KULL3S { get; set; }

        [DataMember]
        public string KULL4S { get; set; }

        [DataMember]
        public string KULL5S { get; set; }

        [DataMember]
        public string KULL6S { get; set; }

        [DataMember]
        public string KULL7S { get; set; }

        [DataMember]
        public string KULL8S { get; set; }

        /// <summary>
        /// MuhDetayKodu is a plain int and defaults to 0 when omitted.
        /// </summary>
        [DataMember]
        public int MuhDetayKodu { get; set; }
    }
}
