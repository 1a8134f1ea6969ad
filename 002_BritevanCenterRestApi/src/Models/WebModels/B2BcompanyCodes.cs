/*
 * Code row tied to its package by PaketId; Kullanildi is a plain flag that nothing here sets.
 */
namespace Britevan.Center.RestApi.Models.WebModels
{
    public class B2BcompanyCodes
    {
        public long Id { get; set; }
        public long PaketId { get; set; }
        public string Code { get; set; }
        public bool Kullanildi { get; set; }
        public virtual B2BcompanyCodePackage companyCodePackage { get; set; }
    }
}
