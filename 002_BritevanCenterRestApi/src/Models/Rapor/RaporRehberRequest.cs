/*
 * Request that pairs an EventId string with a FilterModel.
 */
using Britevan.Center.RestApi.Models.Genel;
using System.Web;

namespace Britevan.Center.RestApi.Models.Rapor
{
    public class RaporRehberRequest
    {
        public string EventId { get; set; }

        public FilterModel Filter { get; set; }
    }
}
