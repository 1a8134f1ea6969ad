/*
 * Settings row keyed by id and platformId under a firmaGuid, with a Platforms navigation. It
 * groups store and sender details, cargo ids, messaging and link settings, app version and
 * identifier strings, contact numbers and login switches into one flat record, with no logic.
 */
using System;
using Britevan.Center.RestApi.Models.B2CModels;

namespace Britevan.Center.RestApi.Models.WebModels
{
    public class B2CMobileApiInfo
    {
        public int id { get; set; }
        public int platformId { get; set; }
        public Guid firmaGuid { get; set; }
        public bool aktifmi { get; set; }
        public string dukkanAdi { get; set; }
        public string gondericiIsmi { get; set; }
        public string gondericiTelefon { get; set; }
        public string gondericiAdres { get; set; }
        /// <summary>
        /// kargoAnlasmasi and kargoFirmasi are nullable ints, so null means not set, as distinct
        /// from 0.
        /// </summary>
        public Nullable<int> kargoAnlasmasi { get; set; }
        public Nullable<int> kargoFirmasi { get; set; }
        public string fcmProjectId { get; set; }
        public string fcmFilePath { get; set; }
        public string fcmServerKey { get; set; }
        public string fcmWebApiKey { get; set; }
        public string fcmDynamicLinkDomainUriPrefix { get; set; }
        public string fcmDynamicLinkAndroidPackageName { get; set; }
        public string dcmDynamicLinkiosBundleId { get; set; }
        /// <summary>
        /// App versions are strings, so an ordinal comparison is textual: "1.10" sorts before
        /// "1.9". Parse them into Version before comparing.
        /// </summary>
        public string androidAppVersion { get; set; }
        public string androidAppId { get; set; }
        public string iosAppVersion { get; set; }
        public string iosAppId { get; set; }
        public string bundleId { get; set; }
        /// <summary>
        /// emailLogin, smsLogin and activateLoginGuard are independent bools, and nothing here
        /// stops all three from being false.
        /// </summary>
        public bool emailLogin { get; set; }
        public bool smsLogin { get; set; }
        public bool activateLoginGuard { get; set; }
        public string contactTel { get; set; }
        public string whatsapptel { get; set; }
        public string defaultCompanyCode { get; set; }

        public virtual Platforms platform { get; set; }
    }
}
