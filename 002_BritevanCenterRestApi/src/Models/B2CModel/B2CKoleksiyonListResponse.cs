/*
 * Carries a status, a description, an untyped payload and an integer theme value.
 */
using System.Web;

namespace Britevan.Center.RestApi.Models.B2CModel
{
    public class B2CKoleksiyonListResponse
    {
        public bool status { get; set; }
        public string description { get; set; }
        public object data { get; set; }
        public int theme { get; set; }
    }
}
