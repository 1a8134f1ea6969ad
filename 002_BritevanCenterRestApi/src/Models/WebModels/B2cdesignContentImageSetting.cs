/*
 * Link row tying a content block to a BannerId, with no navigation to the banner itself.
 */
namespace Britevan.Center.RestApi.Models.WebModels
{
    public class B2cdesignContentImageSetting
    {
        public long Id { get; set; }
        public long ContentId { get; set; }
        public long BannerId { get; set; }
        public virtual B2cdesignContent Content { get; set; }
    }
}
