/*
 * Holds seven string fields for a mail request. toMail and toName hold the recipient's address and
 * name, and url holds a page address.
 */
using System.Web;

namespace Britevan.Center.RestApi.Models.B2CModel
{
    public class B2CIletisimMailRequest
    {
        public string url { get; set; }
        public string AdiSoyadi { get; set; }
        public string Email { get; set; }
        public string Telefon { get; set; }
        public string Mesaj { get; set; }
        public string toMail { get; set; }
        public string toName { get; set; }
    }
}
