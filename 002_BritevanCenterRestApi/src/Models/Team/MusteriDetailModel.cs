/*
 * Groups one MusteriModel with its list of MusteriLicanceModel rows; both stay null until
 * assigned.
 */
using System.Collections.Generic;

namespace Britevan.Center.RestApi.Models.Team
{
    public class MusteriDetailModel
    {
        public MusteriModel MusteriBilgi { get; set; }
        public List<MusteriLicanceModel> MusteriLicance { get; set; }
    }
}
