/*
 * Source is an int code paired with a nullable SourceId; ProductCount and ProductRowCount are
 * plain ints with no range checks.
 */
using System;

namespace Britevan.Center.RestApi.Models.WebModels
{
    public class B2cdesignContentProductSetting
    {
        public long Id { get; set; }
        public long ContentId { get; set; }
        public int Source { get; set; }
        public Nullable<long> SourceId { get; set; }
        public int ProductCount { get; set; }
        public int ProductRowCount { get; set; }
        public virtual B2cdesignContent Content { get; set; }
    }
}
