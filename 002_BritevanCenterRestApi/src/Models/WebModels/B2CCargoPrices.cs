/*
 * Settings row with three independent bools, a decimal threshold and UcretSkala kept as one
 * unparsed string; ApiId is nullable, so a row need not name one.
 */
using System;

namespace Britevan.Center.RestApi.Models.WebModels
{
    public class B2CCargoPrices
    {
        public long Id { get; set; }
        public Guid firmaGuid { get; set; }
        public Nullable<long> ApiId { get; set; }
        public bool UcretsizKargo { get; set; }
        public bool SartliKargo { get; set; }
        public bool SartliKargoTekSiparis { get; set; }
        public decimal SartliToplamTutar { get; set; }
        public string UcretSkala { get; set; }
    }
}
