/*
 * Holds one company's payment settings for a bank: its names, member number and BankBolum, its
 * client, store, merchant and password values, and the B2BActive, B2BTekCekim and TumTekCekim
 * flags, with TaksitOranlari kept as one string.
 */
namespace Britevan.Center.RestApi.Models.B2CModels;

#nullable disable

using System;

public partial class Payment
{
    public long CompanyPaymentID { get; set; }
    public System.Guid CompanyGuid { get; set; }
    public string BankShortName { get; set; }
    public string ClientID { get; set; }
    public string StoreKey { get; set; }
    public bool B2BActive { get; set; }
    public bool B2BTekCekim { get; set; }
    public bool TumTekCekim { get; set; }
    public string TaksitOranlari { get; set; }
    public string Password { get; set; }
    public string MerchantId { get; set; }
    public string BankName { get; set; }
    public int BankMemberNo { get; set; }
    public int BankBolum { get; set; }
}
