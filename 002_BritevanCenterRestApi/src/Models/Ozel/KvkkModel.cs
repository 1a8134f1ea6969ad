/*
 * Links a CariKodu with its name, its phone and an int KvkkOnayi; nothing here is validated.
 */
using System.ComponentModel.DataAnnotations;
using System.Web;

namespace Britevan.Center.RestApi.Models.Ozel
{
    public class KvkkModel
    {
        public string CariKodu { get; set; }
        public string CariIsim { get; set; }
        public string CariTelefon { get; set; }
        public int KvkkOnayi { get; set; }
    }
}
