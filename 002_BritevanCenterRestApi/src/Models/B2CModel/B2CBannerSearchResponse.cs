/*
 * Wraps a search result in a status struct, an untyped data payload and a paging struct.
 */
using System.Web;
using static Britevan.Center.RestApi.Models.B2CModel.B2CProductListResponse;

namespace Britevan.Center.RestApi.Models.B2CModel
{
    public class B2CBannerSearchResponse
    {
        /// <summary>
        /// This resolves to the nested Result below, because a class's own nested types take
        /// precedence over the names that the using static directive brings in.
        /// </summary>
        public Result result { get; set; }
        public object data { get; set; }
        public PagingData pagingData { get; set; }

        public struct Result
        {
            public bool status { get; set; }
            public object description { get; set; }
        }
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
