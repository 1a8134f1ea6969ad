/*
 * Returns the next "verildi" bordro number for one of four cheque or note tables as a 15-digit
 * zero-padded string. It reads the table's highest existing number, adds one and wraps the result
 * in a success result. Any exception is wrapped in an error result instead.
 */
using System;
using System.Data;
using System.Web.Http;
using Britevan.Center.RestApi.Results;

namespace Britevan.Center.RestApi.Controllers
{
	public partial class KasaController : ApiController
	{
		public enum CekSenetTipi
		{
			MusteriCek,
			MusteriSenet,
			BorcCek,
			BorcSenet
		}
		public enum HizliTahsilatTipi
		{
			Gelir,
			Gider,
			/// <summary>
			/// Giris and Tahsilat share Gelir's value 0, so they cannot be told apart once compared
			/// or converted.
			/// </summary>
			Giris = Gelir,
			Tahsilat = Gelir
		}
		/// <summary>
		/// The counter-party of a cash movement (KasaHareket.Tip C, M, S, E, B, T).
		/// </summary>
		public enum OdemeTipi
		{
			Cari,
			Muhtelif,
			Senet,
			Cek,
			Banka,
			Transfer
		}

		[HttpGet]
		[Route("api/kasa/cek-senet/siradaki-verildi-bodro-numara")]
		public IDataResult<object> YeniVerildiBodroNumarasi(CekSenetTipi belgeTipi)
		{
			// Kept when no numbered rows exist.
			string result = "000000000000001";
			try
			{
				MsSQLDatabase msSQLDatabase = new MsSQLDatabase();
				string commandText = "";
				switch (belgeTipi)
				{
				case CekSenetTipi.MusteriCek:
					// Casting to int makes MAX compare numerically, so "10" ranks above "9".
					commandText = "SELECT MAX(cast(VerildiBodroNo as int)) AS VerildiBodroNo FROM Cek WITH(NOLOCK)";
					break;
				case CekSenetTipi.MusteriSenet:
					commandText = "SELECT MAX(cast(VerildiBodroNo as int)) AS VerildiBodroNo FROM Senet WITH(NOLOCK)";
					break;
				case CekSenetTipi.BorcCek:
					commandText = "SELECT MAX(cast(VerildiBodroNo as int)) AS VerildiBodroNo FROM BorcCek WITH(NOLOCK)";
					break;
				case CekSenetTipi.BorcSenet:
					commandText = "SELECT MAX(cast(VerildiBodroNo as int)) AS VerildiBodroNo FROM BorcSenet WITH(NOLOCK)";
					break;
				}
				DataTable dataTable = msSQLDatabase.GetDataTable(commandText);
				if (dataTable.Rows.Count > 0)
				{
					DataRow dataRow = dataTable.Rows[0];
					// MAX over an empty table still returns one row, holding DBNull, which
					// converts to an empty string and leaves the default.
					if (!string.IsNullOrEmpty(Convert.ToString(dataRow["VerildiBodroNo"])))
					{
						// For example, a stored maximum of 42 becomes "000000000000043".
						result = Convert.ToString(Convert.ToInt32(dataRow["VerildiBodroNo"]) + 1).PadLeft(15, '0');
					}
				}
			}
			catch (Exception ex)
			{
				return new ErrorDataResult<object>(ex);
			}
			return new SuccessDataResult<object>(new { VerildiBodroNo = result });
		}
	}
}
