/*
 * A minimal pair of SeriNo and Aciklama1 strings.
 */
using System.Web;

namespace Britevan.Center.RestApi.Models.Stok
{
    public class StokSeriModel
    {
        public string Aciklama1 { get; set; }

        public string SeriNo { get; set; }
    }
}
