/*
 * Row pairing a search text with a replace text under a firmaGuid, plus an optional kdv decimal.
 */
using System;

namespace Britevan.Center.RestApi.Models.WebModels
{
    public class B2CMaskProductNames
    {
        public long id { get; set; }

        public Guid firmaGuid { get; set; }

        public string search { get; set; }

        public string replace { get; set; }

        public Nullable<decimal> kdv { get; set; }
    }
}
