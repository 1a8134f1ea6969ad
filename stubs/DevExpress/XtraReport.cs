// Stand-in for DevExpress XtraReports (a report renderer no registry serves): the members the
// program calls. The layout file is not interpreted; ExportToPdf draws the bound rows (every table
// of the DataSet, a detail band's rows under their master row) as text lines of a plain PDF
// (stubs/Pdf).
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
    }
}
