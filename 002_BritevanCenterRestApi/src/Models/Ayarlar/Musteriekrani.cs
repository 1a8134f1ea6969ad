/*
 * Settings model for one SirketKodu and SubeKodu with flags, media strings, an int duration,
 * scrolling text and a Guid. Nothing is validated, and the Guid is Guid.Empty when not supplied.
 */
using System;

namespace Britevan.Center.RestApi.Models.Ayarlar
{
    public class MusteriEkrani
    {
        public int Id { get; set; }
        public bool MusteriEkraniVarMi { get; set; }
        public bool MusteriEkraniOtoAcilsin { get; set; }
        public string MedyaTipi { get; set; }
        public string MedyaYolu { get; set; }
        public int ResimMedyaGecisSuresi { get; set; }
        public int SirketKodu { get; set; }
        public int SubeKodu { get; set; }
        public Guid Guid { get; set; }
        public string KayanYazi { get; set; }
    }
}
