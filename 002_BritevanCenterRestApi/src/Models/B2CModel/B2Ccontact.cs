/*
 * Holds a contact record under a FirmaGuid, with optional customerId, buyer_id and sirketId links.
 * It also has string profile fields and two bool flags.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Web;

namespace Britevan.Center.RestApi.Models.B2CModel
{
    public class B2Ccontact
    {
        public long id { get; set; }
        public Guid FirmaGuid { get; set; }
        /// <summary>
        /// customerId, buyer_id, birthday and sirketId are nullable, so any of them may be absent,
        /// while id and FirmaGuid always hold a value.
        /// </summary>
        public Guid? customerId { get; set; }
        public long? buyer_id { get; set; }

        public string fullName { get; set; }
        public string identityNo { get; set; }
        public string email { get; set; }
        public string taxId { get; set; }       //VKNO
        public string taxOffice { get; set; }
        public DateTime? birthday { get; set; }
        public string web { get; set; }
        public string note { get; set; }
        public string hashtag { get; set; }
        public string unvan { get; set; }
        public string img { get; set; }
        public long? sirketId { get; set; }
        public string telefon { get; set; }
        public string sifre { get; set; }

        public string mobilToken { get; set; }
    
        /// <summary>
        /// Plain bools, so a value that the request omits binds as false.
        /// </summary>
        public bool Gizlilik { get; set; }
        public bool KullanimKosul { get; set; }
    }
}
