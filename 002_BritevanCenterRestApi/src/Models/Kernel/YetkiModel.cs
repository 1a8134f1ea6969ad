/*
 * Holds one permission row linking KullaniciId and ModulId, with ParentId, a Child string and four
 * read, insert, update and delete flags.
 */
using System.Web;

namespace Britevan.Center.RestApi.Models.Kernel
{
    public class YetkiModel
    {
        public int Id { get; set; }
        public int KullaniciId { get; set; }
        public int ModulId { get; set; }
        public int ParentId { get; set; }
        public string Child { get; set; }
        /// <summary>
        /// All four flags default to false, so a row with none of them set has every flag off.
        /// </summary>
        public bool ReadIslem { get; set; }
        public bool InsertIslem { get; set; }
        public bool UpdateIslem { get; set; }
        public bool DeleteIslem { get; set; }
    }
}
