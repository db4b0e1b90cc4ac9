/*
 * Writes a report's plain text rows (each row its cells) to one file: CSV (one quoted cell per
 * column), PDF (Helvetica text, one line per row, 50 rows a page) or Docx (one paragraph per row).
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace RalviRen.Services.Export.ViewModels
{
    public static class ReportWriters
    {
        /// <summary>
        /// With 14-point leading starting at y=800, the 50th row sits at 800 - 49*14 = 114, still
        /// above the bottom of the 842-point page.
        /// </summary>
        private const int RowsPerPage = 50;

        /// <summary>
        /// PDF and Docx rows are the cells joined by three spaces; CSV quotes each cell instead of
        /// using this.
        /// </summary>
        public static string Line(string[] row)
        {
            return string.Join("   ", row);
        }

        public static void Csv(string file, List<string[]> rows)
        {
            // Doubling inner quotes keeps commas and quotes inside a cell intact, so a"b is
            // written as "a""b".
            File.WriteAllLines(file, rows.Select(r => string.Join(",", r.Select(c => "\"" + c.Replace("\"", "\"\"") + "\""))), Encoding.UTF8);
        }

        /// <summary>
        /// Objects: 1 catalog, 2 pages, 3 font, then a page and its content stream for each page.
        /// The text is written in Latin-1, one byte per character, so string lengths are byte
        /// offsets.
        /// </summary>
        public static void Pdf(string file, List<string[]> rows)
        {
            // This is ceiling division with a floor of one page: 0 rows give 1 page, 50 give 1 and
            // 51 give 2.
            int pages = Math.Max(1, (rows.Count + RowsPerPage - 1) / RowsPerPage);
            // Objects are numbered from 1 by their list position, so page p is object 4+2p and its
            // content stream is 5+2p, which is what Kids lists.
            var objects = new List<string>
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [" + string.Join(" ", Enumerable.Range(0, pages).Select(p => (4 + 2 * p) + " 0 R")) + "] /Count " + pages + " >>",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>"
            };
            for (int p = 0; p < pages; p++)
            {
                // Each row is shown and then moved down a line with T*; backslashes are escaped
                // first so that the escapes added for parentheses are not doubled.
                string content = "BT /F1 10 Tf 14 TL 50 800 Td\n" + string.Concat(rows.Skip(p * RowsPerPage).Take(RowsPerPage)
                    .Select(r => "(" + Line(r).Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)") + ") Tj T*\n")) + "ET";
                objects.Add("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 3 0 R >> >> /Contents " + (5 + 2 * p) + " 0 R >>");
                objects.Add("<< /Length " + content.Length + " >>\nstream\n" + content + "\nendstream");
            }
            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new List<int>();
            for (int i = 0; i < objects.Count; i++)
            {
                // The offset is taken before the object is appended, so it marks where "n 0 obj"
                // starts, as the cross-reference table needs.
                offsets.Add(pdf.Length);
                pdf.Append(i + 1).Append(" 0 obj\n").Append(objects[i]).Append("\nendobj\n");
            }
            int xref = pdf.Length;
            // Entry 0 is the free head, so the table holds one more entry than there are objects;
            // every entry is exactly 20 characters long.
            pdf.Append("xref\n0 ").Append(objects.Count + 1).Append("\n0000000000 65535 f \n");
            foreach (int offset in offsets)
            {
                pdf.Append(offset.ToString("D10")).Append(" 00000 n \n");
            }
            // startxref gives the offset of the xref keyword saved just before the table was
            // written.
            pdf.Append("trailer\n<< /Size ").Append(objects.Count + 1).Append(" /Root 1 0 R >>\nstartxref\n").Append(xref).Append("\n%%EOF\n");
            File.WriteAllBytes(file, Encoding.GetEncoding("ISO-8859-1").GetBytes(pdf.ToString()));
        }

        /// <summary>
        /// The package writes [Content_Types].xml and _rels/.rels itself.
        /// </summary>
        public static void Docx(string file, List<string[]> rows)
        {
            XNamespace w = "http://schemas.openxmlformats.org/wordprocessingml/2006/main";
            // FileMode.Create replaces any file that already exists at the path.
            using (Package package = Package.Open(file, FileMode.Create))
            {
                // A reader finds the body through the officeDocument relationship that points at
                // this main part.
                PackagePart part = package.CreatePart(new Uri("/word/document.xml", UriKind.Relative),
                    "application/vnd.openxmlformats-officedocument.wordprocessingml.document.main+xml", CompressionOption.Normal);
                package.CreateRelationship(part.Uri, TargetMode.Internal, "http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument");
                using (Stream stream = part.GetStream())
                {
                    // xml:space preserve keeps the runs of spaces that Line puts between the
                    // cells.
                    new XDocument(new XElement(w + "document", new XAttribute(XNamespace.Xmlns + "w", w), new XElement(w + "body",
                        rows.Select(r => new XElement(w + "p", new XElement(w + "r",
                            new XElement(w + "t", new XAttribute(XNamespace.Xml + "space", "preserve"), Line(r)))))))).Save(stream);
                }
            }
        }
    }
}
