/*
 * Carries the header settings of one design content entry, linked to it by ContentId, as strings
 * and ints.
 */
using System.Web;

namespace Britevan.Center.RestApi.Models.B2CModel
{
    public class B2CDesignContentHeaderSettingRequest
    {
        public long Id { get; set; }
        public long ContentId { get; set; }
        public string Logo { get; set; }
        public string TextOrImage { get; set; }
        public string Text { get; set; }
        public string Image { get; set; }
        public string FowardingUrl { get; set; }
        /// <summary>
        /// FontSize and HLocation are plain ints, so a value that the request omits arrives as 0.
        /// </summary>
        public int FontSize { get; set; }
        public string ForeColor { get; set; }
        public string BackColor { get; set; }
        public int HLocation { get; set; }
        public string LoginTitle { get; set; }
    }
}
