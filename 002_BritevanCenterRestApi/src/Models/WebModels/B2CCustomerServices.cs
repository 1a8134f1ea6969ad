/*
 * Text entry with a nullable Sira, so rows without one read null rather than 0, and an Active
 * flag; it holds no logic.
 */
using System;

namespace Britevan.Center.RestApi.Models.WebModels
{
    public class B2CCustomerServices
    {
        public long Id { get; set; }
        public Guid FirmaGuid { get; set; }
        public string Baslik { get; set; }
        public string Aciklama { get; set; }
        public Nullable<int> Sira { get; set; }
        public bool Active { get; set; }
    }
}
