/*
 * Outcome of a print: a status flag, message and error text, plus file bytes, which Json.NET
 * writes as a base64 string.
 */
using System.Web;

namespace Britevan.Center.RestApi.Models.Rapor
{
    public class PrintResult
    {
        public bool status { get; set; }

        public string message { get; set; }

        public string error { get; set; }

        public byte[] printFile { get; set; }
    }
}
