/*
 * Request and response shapes for an external tax-free refund API: connection settings, a token
 * reply, the issue payload, an eligibility check, and void, reprint and transaction-search
 * messages. IssueModel is the root of the largest tree. It nests shop, traveller, trip, tour,
 * purchase (receipts with per-VAT totals and items) and refund-target objects, and reuses Country
 * and Amount across many branches. The types hold no logic, so wire names follow the C# property
 * names, with their mixed camelCase and PascalCase, unless a serializer naming policy changes
 * them. Several reply types share a Success and Message pair.
 */
using System;

namespace Britevan.Center.RestApi.Models.Fatura
{
    /// <summary>
    /// Connection settings: credentials, token lifetime and environment choice, each with a value
    /// it starts with when the caller sets nothing.
    /// </summary>
    public class GlobalBlueApiDto
    {
        public string Username { get; set; } = "YOUR_USERNAME";

        public string Password { get; set; } = "YOUR_PASSWORD";

        public int TokenLifetime { get; set; } = 3600;

        /// <summary>
        /// Starts as true, so the test case is the default until a caller changes it.
        /// </summary>
        public bool Test { get; set; } = true;

        /// <summary>
        /// The two base addresses are public fields, not properties, so serializers and binders
        /// that handle only properties skip them. Each ends with a slash, so a relative path
        /// combined with them keeps the last path segment.
        /// </summary>
        public string TestEndPointUrl = "https://ic2integra.test.globalblue.com/service/api/";
        public string ProdEndPointUrl = "https://ic2integra.globalblue.com/service/api/";


    }


    /// <summary>
    /// Token reply: Success and Message sit beside the raw token, a user status code and a status
    /// number with its text.
    /// </summary>
    public class GlobalBlueApiTokenResponse
    {
        public bool Success { get; set; }
        public string Message { get; set; }
        public string token { get; set; }
        public int userStatusCode { get; set; }
        public int status { get; set; }
        public string statusText { get; set; }
    }

    /// <summary>
    /// Root payload for issuing a document. Each branch below is its own object, and a branch left
    /// null is sent as null or omitted, depending on the serializer's null handling.
    /// </summary>
    public class IssueModel
    {
        public Shop shop { get; set; }

        public Traveller traveller { get; set; }

        public Trip trip { get; set; }

        public TourInfo tourInfo { get; set; }

        public Purchase purchase { get; set; }

        public string shopInvoiceNumber { get; set; }

        public string externalDocumentReference { get; set; }

        public Refund refund { get; set; }

        /// <summary>
        /// Uses Customparameter, while Traveller and PurchaseItems use CustomParameter. Both carry
        /// only key and value strings, so they serialize to the same shape but cannot be assigned
        /// to each other in C#.
        /// </summary>
        public Customparameter[] customParameters { get; set; }

        public string issuingWorkflow { get; set; }

        /// <summary>
        /// A bool, so an unset value goes out as false.
        /// </summary>
        public bool afterSales { get; set; }

        public string senderId { get; set; } //integration id

    }

    public class TourInfo
    {
        public string tourNumber { get; set; }
        /// <summary>
        /// Dates in this model are plain strings, passed on as the caller formats them. Only
        /// TravellerDocument.documentExpiryDate is a DateTime?, which the serializer formats
        /// itself.
        /// </summary>
        public string startDate { get; set; }
        public string endDate { get; set; }
    }
    public class Traveller
    {
        public Address address { get; set; }
        public TravellerDocument travelDocument { get; set; }
        public string travellerIdentifier { get; set; }
        public string gender { get; set; }
        public string title { get; set; }
        public string firstname { get; set; }
        public string lastname { get; set; }
        public string taxRegistrationNumber { get; set; }//mükellef tc
        public string mobileNumber { get; set; }
        public string email { get; set; }
        public string statusOfResidence { get; set; }
        public Country countryOfResidence { get; set; }
        public Country nationality { get; set; }
        public string dateOfBirth { get; set; }
        public CustomParameter[] customParameters { get; set; }
    }
    public class Address
    {
        public string street { get; set; }
        public string state { get; set; }
        public string city { get; set; }
        public string zip { get; set; }
    }
    public class TravellerDocument
    {
        public string documentType { get; set; }
        public string documentNumber { get; set; }
        public DateTime? documentExpiryDate { get; set; }
        public Country documentCountry { get; set; }
        public string documentCapturedBy { get; set; }
        public string documentMachineReadableZone { get; set; }
    }
    public class Trip
    {
        public string arrivalDate { get; set; }
        public string departureDate { get; set; }
        public string portOfEntry { get; set; }
        public Country finalDestinationCountry { get; set; }
    }
    public class Purchase
    {
        /// <summary>
        /// Each receipt carries its own total, its per-VAT totals and its items. These are set
        /// independently, and nothing here derives one from the others.
        /// </summary>
        public Receipts[] receipts { get; set; }
        public string[] purchasePaymentMethod { get; set; }
    }
    public class Receipts
    {
        public string receiptNumber { get; set; }
        public string receiptDate { get; set; }
        public Amount totalAmount { get; set; }
        public Totalspervat[] totalsPerVat { get; set; }
        public PurchaseItems[] purchaseItems { get; set; }
        public string till { get; set; }
        public string storeCode { get; set; }
        public string barcodeContent { get; set; }
    }
    public class PurchaseItems
    {
        public decimal vatRate { get; set; }
        public Amount amount { get; set; }
        public Amount unitAmount { get; set; }
        /// <summary>
        /// quantity is a whole count, while unitQuantity is a decimal, which allows fractional
        /// measures such as 1.5 of the measurementUnit.
        /// </summary>
        public int quantity { get; set; }
        public decimal unitQuantity { get; set; }
        public string goodId { get; set; }
        public string goodDescription { get; set; }
        public string goodDetailDescription { get; set; }
        public string goodCategory { get; set; }
        public string goodCustomsClassification { get; set; }
        public string measurementUnit { get; set; }
        public string serialNumber { get; set; }
        public string productCode { get; set; }
        /// <summary>
        /// masterAmount is a string, unlike the Amount-typed fields beside it.
        /// </summary>
        public string masterAmount { get; set; }
        public CustomParameter[] customParameters { get; set; }
    }
    /// <summary>
    /// Pairs shopTakesRisk with a typed TravellerFee that holds a rate and an amount.
    /// </summary>
    public class RefundService
    {
        public bool shopTakesRisk { get; set; }
        public TravellerFee travellerFee { get; set; }
    }
    /// <summary>
    /// Holds a service id, the refund target and the risk flag. Its travellerFee is of the
    /// member-less Travellerfee type, so it can hold no rate or amount and serializes as an empty
    /// object when set.
    /// </summary>
    public class Refund
    {
        public int serviceId { get; set; }
        public Refundtarget refundTarget { get; set; }
        public bool shopTakesRisk { get; set; }
        public Travellerfee travellerFee { get; set; }
    }
    public class Refundtarget
    {
        /// <summary>
        /// refundMethod sits next to four detail objects, one per kind of target. This type does
        /// not enforce that only the matching one is filled.
        /// </summary>
        public string refundMethod { get; set; }

        public Noncashmetadata nonCashMetadata { get; set; }

        public Paymentcard paymentCard { get; set; }

        public Banktransfer bankTransfer { get; set; }

        public Pspreference pspReference { get; set; }

    }
    public class Noncashmetadata
    {
        public int ncId { get; set; }
        public string mainType { get; set; }
        public string subType { get; set; }
        public string displayValue { get; set; }
    }
    public class Paymentcard
    {
        public string tokenValue { get; set; }
        public string tokenProvider { get; set; }
        public string encryptedValue { get; set; }
        public string encryptionKeyId { get; set; }
        public string maskedValue { get; set; }
        public string displayValue { get; set; }
        public string scheme { get; set; }
        public string type { get; set; }
        /// <summary>
        /// Numeric card fields are ints, so issuingCountryCode, expiryMonth and expiryYear read 0
        /// when not supplied.
        /// </summary>
        public int issuingCountryCode { get; set; }
        public string cardHolderName { get; set; }
        public int expiryMonth { get; set; }
        public int expiryYear { get; set; }
    }
    public class Banktransfer
    {
        public string accountHolder { get; set; }
        public string accountNumber { get; set; }
        public string bankCode { get; set; }
        public string bankName { get; set; }
        public string bankAddress { get; set; }
        public Bankcountry bankCountry { get; set; }
    }
    /// <summary>
    /// Same alpha-2, alpha-3 and numeric code fields as Country, but without icaoCode.
    /// </summary>
    public class Bankcountry
    {
        public string alpha2Code { get; set; }
        public string alpha3Code { get; set; }
        public int numericCode { get; set; }
    }
    public class Pspreference
    {
        public string referenceNumber { get; set; }
        public string providerName { get; set; }
    }

    public class Travellerfee
    {
    }
    public class TravellerFee
    {
        public decimal vatRate { get; set; }
        public Amount amount { get; set; }
    }
    public class Customparameter
    {
        public string key { get; set; }
        public string value { get; set; }
    }

    /// <summary>
    /// The PascalCase names here and in the void, reprint and search types differ from the
    /// camelCase of IssueModel. The JSON names line up only if the serializer's naming policy maps
    /// them.
    /// </summary>
    public class EligibilityDetectionRequest
    {
        public Totalspervat[] TotalsPerVat { get; set; }
        public Creditcard CreditCard { get; set; }
        public Travellercountry TravellerCountry { get; set; }
        public string SenderId { get; set; } //integration id
        public string PreferredLanguage { get; set; }
        public Analyticalmetrics AnalyticalMetrics { get; set; }
        public Shop Shop { get; set; }
    }

    /// <summary>
    /// Actions holds code and message pairs. SalesTransactionIdentifier has the same name as the
    /// field in Analyticalmetrics.
    /// </summary>
    public class EligibilityDetectionResponse
    {
        public Actions[] Actions { get; set; }
        public string SalesTransactionIdentifier { get; set; }
        public bool Success { get; set; }
        public string Message { get; set; }
    }

    public class Shop
    {
        public string shopId { get; set; }
        public string deskId { get; set; }
        public string shopAssistant { get; set; }
    }

    public class Actions
    {
        public string ActionCode { get; set; }
        public string Message { get; set; }
    }

    public class Creditcard
    {
        public string Bin { get; set; }
        public Country IssuingCountry { get; set; }
        public string CurrencyISOCode { get; set; }
    }

    /// <summary>
    /// numericCode is an int, so a country sent without it reads 0, while the three code strings
    /// stay null.
    /// </summary>
    public class Country
    {
        public string alpha2Code { get; set; }
        public string alpha3Code { get; set; }
        public string icaoCode { get; set; }
        public int numericCode { get; set; }
    }

    public class Travellercountry
    {
        public Country Document { get; set; }
        public Country Residence { get; set; }
        public Country Nationality { get; set; }
    }

    public class Analyticalmetrics
    {
        public string ShopAssistant { get; set; }
        public string PosTillId { get; set; }
        public string SalesTransactionIdentifier { get; set; }
        /// <summary>
        /// A single CustomParameter, not an array as in Traveller and PurchaseItems.
        /// </summary>
        public CustomParameter CustomProperties { get; set; }
        public string PosReceiptNumber { get; set; }
    }

    public class CustomParameter
    {
        public string key { get; set; }
        public string value { get; set; }
    }

    public class Totalspervat
    {
        public decimal VatRate { get; set; }
        public Amount TotalAmount { get; set; }
    }

    /// <summary>
    /// grossAmount is nullable, so a missing amount stays distinct from an amount of 0.
    /// </summary>
    public class Amount
    {
        public decimal? grossAmount { get; set; }
    }

    //İptal Request
    public class VoidChequeRequest
    {
        /// <summary>
        /// Amounts and flags here are non-nullable, so an unset TotalGrossAmount goes out as 0 and
        /// CreditNotePrinting as false.
        /// </summary>
        public decimal TotalGrossAmount { get; set; }
        public string DocIdentifier { get; set; }
        public string CreditNoteNumber { get; set; }
        public bool CreditNotePrinting { get; set; }
        public string SenderId { get; set; } //integration id
        public Shop shop { get; set; }
    }

    //IptalResponse
    public class VoidChequeResponse
    {
        /// <summary>
        /// IssueDate and VoidDate are non-nullable, so a reply without them leaves
        /// DateTime.MinValue. MimeType and Content come as a pair of strings.
        /// </summary>
        public decimal TotalGrossAmount { get; set; }
        public decimal TotalRefundAmount { get; set; }
        public DateTime IssueDate { get; set; }
        public DateTime VoidDate { get; set; }
        public string ResultMessage { get; set; }
        public bool VoidSuccessful { get; set; }
        public string MimeType { get; set; }
        public string Content { get; set; }
    }

    public class ReprintRenderedChequeRequest
    {
        /// <summary>
        /// Uses the same DocIdentifier and TotalGrossAmount pair as the void request.
        /// </summary>
        public decimal TotalGrossAmount { get; set; }
        public string DocIdentifier { get; set; }
        public string SenderId { get; set; } //integration id
    }

    public class ReprintRenderedChequeResponse
    {
        public decimal TotalGrossAmount { get; set; }
        public decimal TotalRefundAmount { get; set; }
        public string MimeType { get; set; }
        public string Content { get; set; }
        public bool Success { get; set; }
        public string Message { get; set; }
    }

    public class SearchTransactionsRequest
    {
        public string ShopInvoiceNumber { get; set; }
        public string TouristFirstName { get; set; }
        public string TouristLastName { get; set; }
        public string TouristPassportNumber { get; set; }
        /// <summary>
        /// Both bounds are non-nullable DateTime, so a search always sends a range. If a caller
        /// leaves one unset, it is DateTime.MinValue.
        /// </summary>
        public DateTime FromIssueDate { get; set; }
        public DateTime ToIssueDate { get; set; }
        public Shop shop { get; set; }
    }
    public class SearchTransactionsResponse
    {
        public Transactions[] Transactions { get; set; }
        public bool Success { get; set; }
        public string Message { get; set; }
    }
    public class Transactions
    {
        public int TouristCountryCode { get; set; }
        public decimal TotalNetAmount { get; set; }
        public string TouristLastName { get; set; }
        public string TouristFirstName { get; set; }
        public decimal TotalGrossAmount { get; set; }
        /// <summary>
        /// The document identifier comes in two string forms, delimited and numeric.
        /// </summary>
        public string DelimitedDocIdentifier { get; set; }
        public string NumericDocIdentifier { get; set; }
        public string ShopInvoiceNumber { get; set; }
        public string Status { get; set; }
        public DateTime IssueDate { get; set; }
        public decimal TotalRefundAmount { get; set; }
        public string DocumentNumber { get; set; }
    }

    /// <summary>
    /// Nests TaxFreeForm, which holds Success and Message beside the overview, one level deeper
    /// than in the other reply types.
    /// </summary>
    public class TaxFreeFormResponse
    {
        public TaxFreeForm TaxFreeForm { get; set; }
    }


    public class TaxFreeForm
    {
        public TaxFreeFormOverview TaxFreeFormOverview { get; set; }
        public bool Success { get; set; }
        public string Message { get; set; }
    }

    public class TaxFreeFormOverview
    {
        /// <summary>
        /// IsVoidable is a string, not a bool, so callers compare text rather than test a flag.
        /// </summary>
        public string IsVoidable { get; set; }
    }
}
