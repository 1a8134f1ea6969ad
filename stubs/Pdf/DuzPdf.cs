// A plain PDF of text lines, drawn by the stand-ins that hand out documents: the report renderer
// (stubs/DevExpress) and the e-invoice integrators (stubs/EFaturaEntegrator).
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Britevan.Stubs
{
    /// <summary>
    /// Builds a minimal PDF 1.4 from text lines: objects 1–3 are the catalog, page tree and
    /// Helvetica font, each page of up to 48 lines adds a content stream and page object, and
    /// object offsets form the xref table.
    /// </summary>
    public static class DuzPdf
    {
        /// <summary>One page per 48 lines of Helvetica text; Turkish letters without their marks.</summary>
        public static byte[] Yaz(List<string> satirlar)
        {
            string Latin(string s) => new string(s.Select(c => "çğıöşüÇĞİÖŞÜ".IndexOf(c) is int i && i >= 0 ? "cgiosuCGIOSU"[i] : c).ToArray());
            var sayfalar = satirlar.Select((s, i) => (s, i)).GroupBy(x => x.i / 48).Select(g => g.Select(x => x.s).ToList()).ToList();
            var nesneler = new List<string> { "<< /Type /Catalog /Pages 2 0 R >>", null, "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>" };
            var sayfaNo = new List<int>();
            foreach (var sayfa in sayfalar)
            {
                var akis = new StringBuilder("BT /F1 10 Tf 40 800 Td 15 TL\n");
                foreach (string s in sayfa)
                    akis.Append('(').Append(Latin(s).Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)")).Append(") Tj T*\n");
                akis.Append("ET\n");
                nesneler.Add($"<< /Length {akis.Length} >>\nstream\n{akis}endstream");
                nesneler.Add($"<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 3 0 R >> >> /Contents {nesneler.Count} 0 R >>");
                sayfaNo.Add(nesneler.Count);
            }
            nesneler[1] = $"<< /Type /Pages /Kids [{string.Join(" ", sayfaNo.Select(n => n + " 0 R"))}] /Count {sayfaNo.Count} >>";
            var pdf = new StringBuilder("%PDF-1.4\n");
            var konumlar = new List<int>();
            for (int i = 0; i < nesneler.Count; i++)
            {
                konumlar.Add(pdf.Length);
                pdf.Append($"{i + 1} 0 obj\n{nesneler[i]}\nendobj\n");
            }
            int xref = pdf.Length;
            pdf.Append($"xref\n0 {nesneler.Count + 1}\n0000000000 65535 f \n");
            foreach (int k in konumlar) pdf.Append($"{k:D10} 00000 n \n");
            pdf.Append($"trailer\n<< /Size {nesneler.Count + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
            return Encoding.GetEncoding(28591).GetBytes(pdf.ToString());
        }
    }
}
