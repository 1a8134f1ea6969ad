/*
 * Carries one record of default values keyed by Id and BooksId: six code fields, each paired with
 * a Description string, then series strings, counters and flags for EFatura and EArsiv. It has no
 * behaviour and only auto-properties, so unset strings stay null and unset numbers and flags stay
 * 0 and false.
 */
namespace Britevan.Center.RestApi.Models.Ayarlar
{
    public class DefaultMappingDTO
    {
        public int Id { get; set; }
        public int BooksId { get; set; }

        public string Company { get; set; }
        public string CompanyDescription { get; set; }

        public string Lob { get; set; }
        public string LobDescription { get; set; }

        public string CostCenter { get; set; }
        public string CostCenterDescription { get; set; }

        public string ProjectCode { get; set; }
        public string ProjectCodeDescription { get; set; }

        public string Feature1 { get; set; }
        public string Feature1Description { get; set; }

        public string Feature2 { get; set; }
        public string Feature2Description { get; set; }

        public string EFaturaSeri { get; set; }

        public string EArsivSeri { get; set; }
        /// <summary>
        /// Plain int, so a record with no value reads as 0 rather than null.
        /// </summary>
        public int EFaturaNumara { get; set; }

        public int EArsivNumara { get; set; }

        public bool EFaturaVarMi { get; set; }
        public bool EArsivVarMi { get; set; }

        public string EFaturaInternetSeri { get; set; }

        public string EArsivInternetSeri { get; set; }
        public bool SatisMaliyetKumulatif { get; set; }

        public string EFaturaAcikSeri { get; set; }

        public string EArsivAcikSeri { get; set; }


    }
}
