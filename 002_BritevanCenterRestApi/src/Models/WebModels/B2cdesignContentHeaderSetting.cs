/*
 * Header settings for one content block. The choice between text and image is the string
 * TextOrImage, colors are strings, and FontSize and Hlocation are plain ints with no range checks.
 */
namespace Britevan.Center.RestApi.Models.WebModels
{
    public class B2cdesignContentHeaderSetting
    {
        public long Id { get; set; }
        public long ContentId { get; set; }
        public string Logo { get; set; }
        public string TextOrImage { get; set; }
        public string Text { get; set; }
        public string Image { get; set; }
        public string FowardingUrl { get; set; }
        public int FontSize { get; set; }
        public string ForeColor { get; set; }
        public string BackColor { get; set; }
        public int Hlocation { get; set; }
        public string LoginTitle { get; set; }

        public virtual B2cdesignContent Content { get; set; }
    }
}
