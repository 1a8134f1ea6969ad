/*
 * Settings model for one SirketKodu and SubeKodu that also carries a list of
 * UretimKullaniciSahaFields rows. Each row describes one field by name, caption, data type, value
 * list, nullability and order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Britevan.Center.RestApi.Models.Ayarlar
{
    public class UretimParametreleri
    {
        public int Id { get; set; }
        public bool MamulStokGirisiYapilmasin { get; set; }
        public bool MamulAltKirilimVarMi { get; set; }
        public string MamulAltKirilimBaslik { get; set; }
        public string MamulMaliyetTutarAksiyon { get; set; }
        public bool MamulMaliyetSistemiFarkliMi { get; set; }
        public int MamulMaliyetSistemi { get; set; }
        /// <summary>
        /// Decimal and int values with no range checks; zero is accepted.
        /// </summary>
        public decimal MiktarCarpan { get; set; }
        public int MiktarBirim { get; set; }
        public int DovizTipi { get; set; }
        public bool AltKirilimKontrol { get; set; }
        public int SirketKodu { get; set; }
        public int SubeKodu { get; set; }
        public bool KullaniciTanimliSahaVarMi { get; set; }
        /// <summary>
        /// Null until assigned, and nothing checks it against KullaniciTanimliSahaVarMi.
        /// </summary>
        public List<UretimKullaniciSahaFields> KullaniciSahaFields { get; set; }
    }

    public class UretimKullaniciSahaFields
    {
        public string FieldName { get; set; }
        public string Caption { get; set; }
        public string DataType { get; set; }
        /// <summary>
        /// DataType and DataValues are free strings with no enforced format.
        /// </summary>
        public string DataValues { get; set; }
        public bool Nullable { get; set; }
        public int Sira { get; set; }
        /// <summary>
        /// Every new row starts with "X", as the KDV DTO does.
        /// </summary>
        public string Sil { get; set; } = "X";
    }
}
