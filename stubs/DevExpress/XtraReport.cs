// Stand-in for DevExpress XtraReports (a report renderer no registry serves): the members the
// program calls. The layout file is not interpreted; ExportToPdf draws the bound rows (every table
// of the DataSet, a detail band's rows under their master row) as text lines of a plain PDF
// (stubs/Pdf). Print hands that PDF to the named CUPS printer (lp), or, when no such printer is
// installed, writes it to a spool folder named after the printer (under BRITEVAN_SPOOL).
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Britevan.Stubs;

namespace DevExpress.XtraReports.UI
{
    public class DetailReportBand
    {
        public string Name { get; set; }
        public string DataMember { get; set; }
    }

    public class XtraReport
    {
        private readonly DetailReportBand detay = new DetailReportBand { Name = "DetailReport" };

        public object DataSource { get; set; }
        public string DataMember { get; set; }

        /// <summary>The layout's name becomes the report's title.</summary>
        public string Baslik { get; private set; } = "";

        public void LoadLayout(string path) => Baslik = Path.GetFileNameWithoutExtension(path.Replace('\\', '/'));

        public object FindControl(string name, bool recursive) => name == detay.Name ? detay : null;

        public void ExportToPdf(Stream stream)
        {
            var satirlar = new List<string> { Baslik };
            var set = DataSource as DataSet;
            var tablolar = set?.Tables.Cast<DataTable>().ToList() ?? new List<DataTable> { DataSource as DataTable };
            string iliski = detay.DataMember?.Split('.').Last();
            foreach (var tablo in tablolar.Where(t => t != null && (iliski == null || set.Relations[iliski]?.ChildTable != t)))
            {
                string Satir(DataRow r, DataTable t) => string.Join(" | ", t.Columns.Cast<DataColumn>().Select(c => System.Convert.ToString(r[c], System.Globalization.CultureInfo.InvariantCulture)));
                satirlar.Add(string.Join(" | ", tablo.Columns.Cast<DataColumn>().Select(c => c.ColumnName)));
                foreach (DataRow satir in tablo.Rows)
                {
                    satirlar.Add(Satir(satir, tablo));
                    if (iliski != null && set.Relations[iliski]?.ParentTable == tablo)
                        satirlar.AddRange(satir.GetChildRows(iliski).Select(c => "    " + Satir(c, c.Table)));
                }
            }
            byte[] pdf = DuzPdf.Yaz(satirlar);
            stream.Write(pdf, 0, pdf.Length);
        }

        public void Print(string printerName)
        {
            string klasor = Path.Combine(System.Environment.GetEnvironmentVariable("BRITEVAN_SPOOL") ?? Path.Combine(Path.GetTempPath(), "britevan-spool"),
                string.IsNullOrEmpty(printerName) ? "varsayilan" : printerName);
            Directory.CreateDirectory(klasor);
            string dosya = Path.Combine(klasor, System.DateTime.Now.ToString("yyyyMMddHHmmssfff") + "-" + System.Guid.NewGuid().ToString("N").Substring(0, 6) + ".pdf");
            using (var stream = File.Create(dosya)) ExportToPdf(stream);
            if (!string.IsNullOrEmpty(printerName) && System.Drawing.Printing.PrinterSettings.InstalledPrinters.Cast<string>().Contains(printerName))
            {
                using (var lp = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("lp", $"-d \"{printerName}\" \"{dosya}\"") { UseShellExecute = false }))
                    lp.WaitForExit();
                File.Delete(dosya);
            }
        }
    }
}
