/*
 * Describes an export request: a FilterModel of filters, which list to export chosen from
 * ExportList, and the columns to include, each pairing a FieldName with the Caption shown for it.
 */
using Britevan.Center.RestApi.Models.Genel;

namespace Britevan.Center.RestApi.Models.Stok
{
    public class ExportModel
    {
        public enum ExportList
        {
            StokListesi,
            DepoListesi,
            GrupKoduListesi,
            RaporKod1Listesi,
            RaporKod2Listesi,
            RaporKod3Listesi,
            RaporKod4Listesi,
            RaporKod5Listesi
        }

        public FilterModel filters { get; set; }
        public ExportList exportList { get; set; }
        public ExportColumns[] columns { get; set; }
    }

    public class ExportColumns
    {
        public string FieldName { get; set; }
        public string Caption { get; set; }
    }
}
