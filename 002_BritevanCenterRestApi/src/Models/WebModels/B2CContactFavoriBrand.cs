/*
 * Row linking a marka string to a nullable contactId and a uuid string under one firmaGuid;
 * nothing requires either to be set.
 */
using System;

namespace Britevan.Center.RestApi.Models.WebModels
{
    public class B2CContactFavoriBrand
    {
        public long id { get; set; }
        public Guid firmaGuid { get; set; }
        public System.Nullable<int> contactId { get; set; }
        public string uuid { get; set; }
        public string marka { get; set; }
    }
}
