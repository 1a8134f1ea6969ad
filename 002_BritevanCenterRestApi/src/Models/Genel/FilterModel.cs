/*
 * Holds paging, sort and search settings for list requests, plus optional StokDepo and
 * registration-date filters.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Britevan.Center.RestApi.Models.Genel
{
    public class FilterModel
    {
        /// <summary>
        /// These ranges are checked only when model validation runs. An omitted value keeps its
        /// default of 1 or 20, and a PageSize of 101 fails.
        /// </summary>
        [Range(1, int.MaxValue, ErrorMessage = "En az 1 girmelisiniz.")]
        public int Page { get; set; } = 1;

        [Range(1, 100, ErrorMessage = "En az 1, en fazla 100 girmelisiniz.")]
        public int PageSize { get; set; } = 20;

        public string OrderColumn { get; set; }

        /// <summary>
        /// When not sent, defaults to ASC, the first enum member (0).
        /// </summary>
        public OrderBy Order { get; set; }

        /// <summary>
        /// Starts as an empty list, so with no search terms there are no entries rather than null,
        /// unless something sets it to null.
        /// </summary>
        public List<SearchModel> Search { get; set; } = new List<SearchModel>();

        public int? StokDepo { get; set; }

        public System.DateTime? DateOfRegistration { get; set; }

        public enum OrderBy
        {
            ASC, DESC
        }
    }

    /// <summary>
    /// Names a branch by the pair SirketKodu and SubeKodu.
    /// </summary>
    public class HaricTutulacakSubeModel
    {
        public int SirketKodu { get; set; }
        public int SubeKodu { get; set; }
    }
}
