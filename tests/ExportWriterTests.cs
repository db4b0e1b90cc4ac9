/*
 * Tests report export. UnitReport.Rows turns a unit's readings into rows of cells. Folder and
 * FileName pick where a report goes. Write sends the rows to the writer for each configured type.
 * Each ReportWriters format is then checked by reading its output back: the CSV as text, the PDF
 * through its text operators and cross-reference table, and the DOCX through its package parts.
 * ReportWriters.Line is the expected text of one row wherever a row becomes a single line.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using RalviRen.Services.Export.ViewModels;
using Xunit;

namespace DiagnosticSoftware.Tests
{
    public class ExportWriterTests
    {
        /// <summary>
        /// The fault cell holds a comma, double quotes, parentheses, a backslash and a non-ASCII
        /// letter, which exercises CSV quoting and PDF string escaping. The last row has only one
        /// cell.
        /// </summary>
        private static readonly List<string[]> Rows = new List<string[]>
        {
            new[] { "Model", "ST-632" },
            new[] { "Fault", "Low, \"bad\" (battery) \\ é" },
            new[] { "Alarms" }
        };

        /// <summary>
        /// A fresh GUID in each name keeps test runs from sharing files in the temp folder.
        /// </summary>
        private static string NewFile(string ext) => Path.Combine(Path.GetTempPath(), "export-" + Guid.NewGuid().ToString("N") + ext);

        [Fact]
        public void WriteSavesOneFileForEachConfiguredTypeIntoANewFolder()
        {
            // The folder sits under a directory that does not exist yet, so Write must create the
            // whole path.
            var folder = Path.Combine(Path.GetTempPath(), "export-" + Guid.NewGuid().ToString("N"), "Bulk Process (Level 1)");

            var files = UnitReport.Write(folder, "ST-632_A1", "CSV|PDF|Docx", Rows);

            // Extensions are lower-cased and come in the order the bar-separated list gives.
            Assert.Equal(new[] { "ST-632_A1.csv", "ST-632_A1.pdf", "ST-632_A1.docx" }, files.Select(Path.GetFileName));
            Assert.All(files, f => Assert.True(new FileInfo(f).Length > 0));
        }

        [Fact]
        public void CsvQuotesEveryCellAndDoublesQuotes()
        {
            var file = NewFile(".csv");

            ReportWriters.Csv(file, Rows);

            // Every cell is quoted and its quotes doubled, and a one-cell row gets no trailing
            // comma; the file is read as UTF-8 so the é must survive the round trip.
            Assert.Equal(new[] { "\"Model\",\"ST-632\"", "\"Fault\",\"Low, \"\"bad\"\" (battery) \\ é\"", "\"Alarms\"" },
                File.ReadAllLines(file, Encoding.UTF8));
        }

        [Fact]
        public void PdfTextObjectsHoldTheRowsFiftyAPageAndTheXrefPointsAtEachObject()
        {
            var file = NewFile(".pdf");
            // 3 + 100 = 103 rows; at fifty a page that is 50, 50 and 3, which gives "/Count 3".
            var rows = Rows.Concat(Enumerable.Range(1, 100).Select(i => new[] { "Row", i.ToString() })).ToList();

            ReportWriters.Pdf(file, rows);

            // Latin-1 maps each byte to one character, so string positions equal the byte offsets
            // that startxref and the xref entries give.
            var pdf = Encoding.GetEncoding("ISO-8859-1").GetString(File.ReadAllBytes(file));
            // Matches each literal string drawn with Tj, allowing backslash escapes inside it; the
            // replacement then drops each escaping backslash.
            var texts = Regex.Matches(pdf, @"\(((?:\\.|[^\\)])*)\) Tj").Cast<Match>()
                .Select(m => Regex.Replace(m.Groups[1].Value, @"\\(.)", "$1"));
            Assert.Equal(rows.Select(ReportWriters.Line), texts);
            Assert.Contains("/Count 3", pdf);
            var xref = int.Parse(Regex.Match(pdf, @"startxref\n(\d+)").Groups[1].Value);
            // In-use xref entries are a 10-digit offset, generation 00000 and "n". Entry i must
            // point at the text "i+1 0 obj".
            var offsets = Regex.Matches(pdf.Substring(xref), @"(\d{10}) 00000 n").Cast<Match>().Select(m => int.Parse(m.Groups[1].Value)).ToList();
            Assert.Equal(9, offsets.Count);
            for (int i = 0; i < offsets.Count; i++) Assert.StartsWith((i + 1) + " 0 obj", pdf.Substring(offsets[i]));
        }

        [Fact]
        public void DocxDocumentPartHoldsOneParagraphPerRow()
        {
            var file = NewFile(".docx");

            ReportWriters.Docx(file, Rows);

            using (var package = Package.Open(file, FileMode.Open, FileAccess.Read))
            {
                // The main document is found through the package-level officeDocument relationship
                // rather than by part name; the assert below then pins its URI.
                var main = package.GetRelationshipsByType("http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument").Single();
                var part = package.GetPart(main.TargetUri);
                XNamespace w = "http://schemas.openxmlformats.org/wordprocessingml/2006/main";
                var paragraphs = XDocument.Load(part.GetStream()).Descendants(w + "p").Select(p => p.Value);
                Assert.Equal("/word/document.xml", part.Uri.ToString());
                Assert.Equal(Rows.Select(ReportWriters.Line), paragraphs);
            }
        }

        [Fact]
        public void ReportRowsLabelTheUnitThenListAlarmsAndFaults()
        {
            // Alarms and Faults are collection initialisers, so items are added to the lists the
            // UnitReport already holds.
            var report = new UnitReport
            {
                Model = "CO-9D", Serial = "A1", Firmware = "1.2", Battery = "3.0V", ProductionDate = "01/02/2020 10:00:00", BatchNo = "B7",
                Alarms = { new AlarmEvents { time = new DateTime(2021, 3, 5, 14, 7, 9), value = "300 ppm" } },
                Faults = { new KeyValuePair<string, string>("06/03/2021 01:00:00", "Sensor Fault") }
            };

            // Labels pass through the given function, here wrapped in angle brackets, so the
            // expected rows show which translation key each label uses.
            var rows = report.Rows(key => "<" + key + ">");

            // Heading rows such as Alarms and Faults have a single cell. An alarm time is written
            // day first, followed by its value; a fault keeps its key and value as given.
            Assert.Equal(new[]
            {
                "<Model>|CO-9D", "<SerialNo>|A1", "<Firmware>|1.2", "<batVolt>|3.0V", "<ManufacturedData>|01/02/2020 10:00:00", "<BatchNo>|B7",
                "<Alarms>", "05/03/2021 14:07:09|300 ppm", "<Faults>", "06/03/2021 01:00:00|Sensor Fault"
            }, rows.Select(r => string.Join("|", r)));
        }

        [Fact]
        public void FolderFollowsTheTierAndTheNameIsModelSerialTime()
        {
            // Tiers "1" and "2" get their own subfolder; tier "3" and null return the report path
            // unchanged, trailing backslash included.
            Assert.Equal(@"C:\R\Bulk Process (Level 1)", UnitReport.Folder(@"C:\R\", "1"));
            Assert.Equal(@"C:\R\Diagnostic Files (Level 2)", UnitReport.Folder(@"C:\R\", "2"));
            Assert.Equal(@"C:\R\", UnitReport.Folder(@"C:\R\", "3"));
            Assert.Equal(@"C:\R\", UnitReport.Folder(@"C:\R\", null));
            // The name is model, serial and time as yyyyMMdd_HHmmss, joined by underscores.
            Assert.Equal("ST-632_A1_20210305_140709", new UnitReport { Model = "ST-632", Serial = "A1" }.FileName(new DateTime(2021, 3, 5, 14, 7, 9)));
        }
    }
}
