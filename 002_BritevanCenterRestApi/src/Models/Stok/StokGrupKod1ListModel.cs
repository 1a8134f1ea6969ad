/*
 * Holds one group code with its description, an Aktif flag and a list of StokRegionModel entries
 * that stays null until assigned.
 */
using System.Collections.Generic;
using System.Web;

namespace Britevan.Center.RestApi.Models.Stok
{
    #region Custom Models
    public class StokGrupKod1ListModel
    {
        public string GrupKodu { get; set; }
        public string GrupAciklama { get; set; }
        public bool Aktif { get; set; }
        public List<StokRegionModel> Regions { get; set; }
    }
    #endregion
}
