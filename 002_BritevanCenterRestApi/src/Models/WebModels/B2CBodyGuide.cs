/*
 * Record that owns a Collections set, which the constructor starts empty. ParentId is a
 * non-nullable long, so an unset value reads 0 rather than null, while Sira may be null.
 */
using System;
using System.Collections.Generic;
using Britevan.Center.RestApi.Models.B2CModels;

namespace Britevan.Center.RestApi.Models.WebModels
{
    public class B2CBodyGuide
    {
        public B2CBodyGuide()
        {
            this.Collections = new HashSet<Collections>();
        }
        public long Id { get; set; }
        public Guid FirmaGuid { get; set; }
        public string RehberAdi { get; set; }
        public string Aciklama { get; set; }
        public int? Sira { get; set; }
        public long ParentId { get; set; }
        public string Etiketler { get; set; }
        public virtual ICollection<Collections> Collections { get; set; }

    }
}
