/*
 * Describes a rendered-document reply. HtmlResponse wraps a Responsemimeobject that holds the
 * content with its mime type, identifiers and amounts, plus shop details in HtmlShop and print
 * key/value pairs. Amounts here are float, unlike the decimal amounts of the request models, so
 * values such as 0.1 are held only approximately.
 */
namespace Britevan.Center.RestApi.Models.Fatura
{
	public class HtmlResponse
	{
		public Responsemimeobject responseMimeObject { get; set; }
		public bool istouristeligible { get; set; }
	}

	public class Responsemimeobject
	{
		public string content { get; set; }
		/// <summary>
		/// Fields typed object accept any JSON value shape, so their content must be inspected at
		/// run time rather than read through typed members.
		/// </summary>
		public object encoding { get; set; }
		public string mimeType { get; set; }
		public string numericDocIdentifier { get; set; }
		/// <summary>
		/// transactionID is a long, the only 64-bit identifier in these types.
		/// </summary>
		public long transactionID { get; set; }
		public float totalGrossAmount { get; set; }
		public float totalRefundAmount { get; set; }
		public string shopInvoiceNumber { get; set; }
		public HtmlShop shop { get; set; }
		public bool isConfirmChequeRequired { get; set; }
		public Print[] print { get; set; }
		public float totalNetAmount { get; set; }
		public float totalVatAmount { get; set; }
		public object vatExemptAmount { get; set; }
	}

	public class HtmlShop
	{
		public string shopLegacyID { get; set; }
		public string shopZip { get; set; }
		public int shopID { get; set; }
		public string shopName2 { get; set; }
		public object deskLegacyID { get; set; }
		public string shopName1 { get; set; }
		public int deskID { get; set; }
		public string shopCity { get; set; }
		public string shopAddress2 { get; set; }
		public int shopCountryCode { get; set; }
		public string shopAddress1 { get; set; }
		public string shopCode { get; set; }
		public string vatRegNumber { get; set; }
		public bool is24HrShop { get; set; }
		public object timeZone { get; set; }
		public bool autoInvoiceNumber { get; set; }
		public object cultureInfo { get; set; }
		public object deskCharacterEncoding { get; set; }
		public bool isOfflineIssuingEnabled { get; set; }
		public object maxOfflineDocIDs { get; set; }
		public object legalEntity { get; set; }
		public object uiOptionsFile { get; set; }
		public object shopOptions { get; set; }
		public object shopTypeName { get; set; }
		public object amountsCalculationMode { get; set; }
	}

	public class Print
	{
		public string key { get; set; }
		public string value { get; set; }
	}

}
