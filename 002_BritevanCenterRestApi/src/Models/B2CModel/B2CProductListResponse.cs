/*
 * Returns a page of B2CproductBasic items together with a status struct and a paging struct. The
 * status struct also carries an untyped collections object.
 */
using System.Collections.Generic;
using System.Web;

namespace Britevan.Center.RestApi.Models.B2CModel
{
    public class B2CProductListResponse
    {
        public Result result { get; set; }
        public List<B2CproductBasic> data { get; set; }
        public PagingData pagingData { get; set; }

        public struct Result
        {
            public bool status { get; set; }
            public object description { get; set; }
            public object collections { get; set; }
        }
        /// <summary>
        /// Because this is a struct, pagingData is never null, and an unset value reads zero in
        /// every field.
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
