using System.Web;

namespace Britevan.Center.RestApi.Models.Team
{
    public class UrunSayilariModel
    {
        /// <summary>
        /// Lower-case names go into JSON exactly as written.
        /// </summary>
        public string groupName { get; set; }
        public int count { get; set; }
    }


}
