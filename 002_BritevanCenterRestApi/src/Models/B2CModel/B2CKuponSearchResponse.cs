/*
 * Wraps search results with a status, an untyped description and payload, and a paging struct.
 */
using System.Web;

namespace Britevan.Center.RestApi.Models.B2CModel
{
    public class B2CKuponSearchResponse
    {
        public bool status { get; set; }
        public object description { get; set; }
        public object data { get; set; }
        public PagingData pagingData { get; set; }
        /// <summary>
        /// Because this is a struct, pagingData is never null, and it reads all zeros when unset.
        /// </summary>
        public struct PagingData
        {
            public int skip { get; set; }
            public int take { get; set; }
            public int totalCount { get; set; }
            public int pageCount { get; set; }
            public int currentPage { get; set; }
        }
    }
}
