/*
 * Link row tying a content block to a MenuId; it has the same shape as
 * B2cdesignContentMainMenuSetting.
 */
namespace Britevan.Center.RestApi.Models.WebModels
{
    public class B2cdesignContentFooterSetting
    {
        public long Id { get; set; }
        public long ContentId { get; set; }
        public long MenuId { get; set; }
        public virtual B2cdesignContent Content { get; set; }
    }
}
