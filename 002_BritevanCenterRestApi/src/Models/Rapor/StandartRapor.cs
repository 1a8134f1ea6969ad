/*
 * Report list entry with an Id, a RaporAdi and an Aktif flag.
 */
using System.Web;

namespace Britevan.Center.RestApi.Models.Rapor
{
    public class StandartRapor
    {
        public int Id { get; set; }

        public string RaporAdi { get; set; }

        public bool Aktif { get; set; }
    }
}
