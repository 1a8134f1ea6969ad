/*
 * Row with an int Tipi code, a Zaman timestamp, a Title and a Gonderildi flag, tied to Contacts by
 * ContactId; nothing here sets the flag or checks Zaman against the clock.
 */
using System;
using Britevan.Center.RestApi.Models.B2CModels;

namespace Britevan.Center.RestApi.Models.WebModels
{
    public class B2CNotifications
    {
        public long Id { get; set; }
        public Guid FirmaGuid { get; set; }
        public int PlatformId { get; set; }
        public int ApiId { get; set; }
        public int Tipi { get; set; }
        public DateTime Zaman { get; set; }
        public long ContactId { get; set; }
        public string Title { get; set; }
        public bool Gonderildi { get; set; }
        public virtual Contacts Contacts { get; set; }
    }
}
