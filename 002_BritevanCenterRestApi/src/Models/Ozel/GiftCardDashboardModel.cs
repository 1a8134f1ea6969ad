/*
 * Pairs a Key with an untyped Value, which Json.NET serializes by its runtime type.
 */
using System;
using System.Web;

namespace Britevan.Center.RestApi.Models.Ozel
{
    public class GiftCardDashboardModel
    {
        public string Key { get; set; }

        public Object Value { get; set; }
    }
}
