/*
 * Header for a CompanyGuid and ApiId, linked to PlatformApiInfo, that owns a flat set of
 * B2cmenuTree nodes. The tree shape exists only through each node's ParentId, so building the
 * hierarchy means grouping nodes by ParentId.
 */
using System;
using System.Collections.Generic;
using Britevan.Center.RestApi.Models.B2CModels;

namespace Britevan.Center.RestApi.Models.WebModels
{
    public class B2cmenus
    {
        /// <summary>
        /// The set starts empty, and B2cmenuTree has no Equals override, so nodes de-duplicate by
        /// reference.
        /// </summary>
        public B2cmenus()
        {
            this.B2cmenuTree = new HashSet<B2cmenuTree>();
        }

        public long Id { get; set; }
        public Guid CompanyGuid { get; set; }
        public long ApiId { get; set; }
        public string MenuName { get; set; }
        public Nullable<int> SceneType { get; set; }
        public Nullable<int> DisplayType { get; set; }
        public bool Active { get; set; }

        public virtual PlatformApiInfo PlatformApiInfo { get; set; }
        public virtual ICollection<B2cmenuTree> B2cmenuTree { get; set; }
    }
}
