/*
 * Returns collections as a tree with a status and a description. Each B2CCollectionDTO can hold
 * child DTOs of its own type.
 */
using System;
using System.Collections.Generic;
using System.Web;

namespace Britevan.Center.RestApi.Models.B2CModel
{
    public class B2CCollectionResponse
    {
        public bool status { get; set; }
        public string description { get; set; }
        public List<B2CCollectionDTO> Collections { get; set; }
    }

    public class B2CCollectionDTO
    {
        public long Id { get; set; }
        public long ParentId { get; set; }
        public Guid FirmaGuid { get; set; }
        public string KoleksiyonAdi { get; set; }
        public string Etiketler { get; set; }

        public string ResimUrl { get; set; }
        /// <summary>
        /// It has the same type as its parent, so the tree can nest to any depth. It is null until
        /// assigned.
        /// </summary>
        public List<B2CCollectionDTO> CollectionChilds { get; set; }
    }
}
