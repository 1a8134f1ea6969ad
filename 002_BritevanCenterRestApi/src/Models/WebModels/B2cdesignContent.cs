/*
 * One block inside a B2cdesigns record, linked by DesignId, placed by ContentOrder and described
 * by five setting collections. Nothing here ties ContentType to which collection is filled, so a
 * block may carry several kinds of settings at once.
 */
using System;
using System.Collections.Generic;

namespace Britevan.Center.RestApi.Models.WebModels
{
    public class B2cdesignContent
    {
        /// <summary>
        /// Starts all five setting sets empty. Their element classes have no Equals override, so
        /// each set compares entries by reference.
        /// </summary>
        public B2cdesignContent()
        {
            this.B2cdesignContentHeaderSetting = new HashSet<B2cdesignContentHeaderSetting>();
            this.B2cdesignContentImageSetting = new HashSet<B2cdesignContentImageSetting>();
            this.B2cdesignContentProductSetting = new HashSet<B2cdesignContentProductSetting>();
            this.B2cdesignContentFooterSetting = new HashSet<B2cdesignContentFooterSetting>();
            this.B2cdesignContentMainMenuSetting = new HashSet<B2cdesignContentMainMenuSetting>();
        }

        public long Id { get; set; }
        public long DesignId { get; set; }
        public int ContentType { get; set; }
        public int ContentOrder { get; set; }
        /// <summary>
        /// Nullable bool, so a block can be true, false or unset; code testing it must handle null,
        /// for example with Active == true.
        /// </summary>
        public Nullable<bool> Active { get; set; }
        public string ContentLabel { get; set; }

        public virtual B2cdesigns Design { get; set; }
        public virtual ICollection<B2cdesignContentHeaderSetting> B2cdesignContentHeaderSetting { get; set; }
        public virtual ICollection<B2cdesignContentImageSetting> B2cdesignContentImageSetting { get; set; }
        public virtual ICollection<B2cdesignContentProductSetting> B2cdesignContentProductSetting { get; set; }
        public virtual ICollection<B2cdesignContentFooterSetting> B2cdesignContentFooterSetting { get; set; }
        public virtual ICollection<B2cdesignContentMainMenuSetting> B2cdesignContentMainMenuSetting { get; set; }
    }
}
