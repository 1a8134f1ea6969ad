/*
 * Header for a CompanyGuid and ApiId, picked by the Page and DeviceView codes, that owns its
 * B2cdesignContent blocks. ContentWitdh is nullable, so an unset width reads null.
 */
using System;
using System.Collections.Generic;

namespace Britevan.Center.RestApi.Models.WebModels
{
    public class B2cdesigns
    {
        public B2cdesigns()
        {
            // Starts the block set empty; the set keeps no order, so callers must sort blocks by
            // ContentOrder.
            this.B2cdesignContent = new HashSet<B2cdesignContent>();
        }

        public long Id { get; set; }
        public Guid CompanyGuid { get; set; }
        public long ApiId { get; set; }
        public int Page { get; set; }
        public int DeviceView { get; set; }
        public string Title { get; set; }
        public string Tags { get; set; }
        public bool Active { get; set; }
        public Nullable<int> ContentWitdh { get; set; }

        public virtual ICollection<B2cdesignContent> B2cdesignContent { get; set; }
    }
}
