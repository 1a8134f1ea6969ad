/*
 * Node row tied to B2cmenus by MenuId and to another node by ParentId. ParentId is a non-nullable
 * long, so an unset value reads 0; the Forwarding fields are all optional.
 */
using System;

namespace Britevan.Center.RestApi.Models.WebModels
{
    public class B2cmenuTree
    {
        public long Id { get; set; }
        public long MenuId { get; set; }
        public long ParentId { get; set; }
        public string Name { get; set; }
        public int OrderNo { get; set; }
        public Nullable<int> ForwardingType { get; set; }
        public Nullable<int> ForwardingId { get; set; }
        public string ForwardingUrl { get; set; }
        public string IconUrl { get; set; }

        public virtual B2cmenus Menu { get; set; }
    }
}
