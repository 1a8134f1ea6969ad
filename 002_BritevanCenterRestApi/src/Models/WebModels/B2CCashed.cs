/*
 * Row tying an ApiId to a PlatformApiInfo navigation, with a Changed flag that nothing here sets
 * or clears.
 */
using Britevan.Center.RestApi.Models.B2CModels;

namespace Britevan.Center.RestApi.Models.WebModels
{
    public class B2CCashed
    {
        public int Id { get; set; }
        public long ApiId { get; set; }
        public bool Changed { get; set; }

        public virtual PlatformApiInfo PlatformApiInfo { get; set; }
    }
}
