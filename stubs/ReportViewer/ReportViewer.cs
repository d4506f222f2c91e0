// Stand-in for Microsoft.Reporting.WinForms (ReportViewer), which is not served and does not run
// here: only the members the report controllers call. LocalReport reads the .rdlc at ReportPath
// (its ReportParameters and the fields of DataSet1), refuses parameters the .rdlc does not declare,
// and renders "PDF" (title, period and a table of the data source's rows) or "Excel" (an Excel 2003
// XML sheet of the same table).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security;
using System.Text;
using System.Xml.Linq;

namespace Microsoft.Reporting.WinForms
{
    public enum ProcessingMode { Local, Remote }

    /// <summary>
    /// Warning has no members here, unlike the library's, which carries a code, message and
    /// severity.
    /// </summary>
    public class Warning { }

    /// <summary>
    /// Unlike the WinForms ReportViewer, which is a control, this is a plain class that only holds
    /// a LocalReport, and ProcessingMode is stored but never read.
    /// </summary>
    public class ReportViewer
    {
        public ReportViewer() { LocalReport = new LocalReport(); }
        public ProcessingMode ProcessingMode { get; set; }
        public LocalReport LocalReport { get; private set; }
    }

    public class ReportParameter
    {
        public ReportParameter(string name, string value) { Name = name; Value = value; }
        public string Name { get; set; }
        public string Value { get; set; }
    }

    public class ReportDataSource
    {
        public ReportDataSource(string name, object value) { Name = name; Value = value; }
        public string Name { get; set; }
        public object Value { get; set; }
    }

    public class LocalReport
    {
        readonly Dictionary<string, string> parameters = new Dictionary<string, string>();
        public string ReportPath { get; set; }
        /// <summary>
        /// Stored but never read, so unlike the library it changes nothing here.
        /// </summary>
        public bool EnableExternalImages { get; set; }
        public Collection<ReportDataSource> DataSources { get; } = new Collection<ReportDataSource>();

        XDocument Definition()
        {
            if (string.IsNullOrEmpty(ReportPath) || !File.Exists(ReportPath))
                throw new InvalidOperationException("The report definition for report '" + ReportPath + "' has not been specified or could not be found.");
            return XDocument.Load(ReportPath);
        }

        static IEnumerable<XElement> Named(XContainer x, string name) => x.Descendants().Where(e => e.Name.LocalName == name);

        public void SetParameters(IEnumerable<ReportParameter> values)
        {
            var declared = Named(Definition(), "ReportParameter").Select(p => (string)p.Attribute("Name")).ToList();
            foreach (var p in values)
            {
                if (!declared.Contains(p.Name))
                    throw new InvalidOperationException("An attempt was made to set a report parameter '" + p.Name + "' that is not defined in this report.");
                parameters[p.Name] = p.Value;
            }
        }

        /// <summary>
        /// Does nothing here; Render reads the data sources and parameters again on each call.
        /// </summary>
        public void Refresh() { }

        /// <summary>
        /// Unlike the library, the .rdlc layout is not drawn: the output is a fixed listing of
        /// title, period and the DataSet1 fields. deviceInfo is ignored, and only PDF and Excel are
        /// accepted, so other formats the library renders throw here.
        /// </summary>
        public byte[] Render(string format, string deviceInfo, out string mimeType, out string encoding, out string fileNameExtension,
            out string[] streams, out Warning[] warnings)
        {
            var definition = Definition();
            var dataSet = Named(definition, "DataSet").FirstOrDefault(d => (string)d.Attribute("Name") == "DataSet1");
            var fields = dataSet == null ? new List<string>() : Named(dataSet, "Field").Select(f => (string)f.Attribute("Name")).ToList();
            // Only the source named DataSet1 is read; any other data sources the report declares
            // are ignored.
            var source = DataSources.FirstOrDefault(d => d.Name == "DataSet1");
            var rows = Rows(source?.Value, fields);
            string title = Parameter("HReportName") ?? Path.GetFileNameWithoutExtension(ReportPath);
            string period = Parameter("Periode") ?? "";
            encoding = null;
            streams = new string[0];
            warnings = new Warning[0];
            if (format == "PDF")
            {
                mimeType = "application/pdf";
                fileNameExtension = "pdf";
                return Pdf(title, period, fields, rows);
            }
            if (format == "Excel")
            {
                // The Excel output is an XML spreadsheet with an .xls extension, not the binary
                // workbook the library writes.
                mimeType = "application/vnd.ms-excel";
                fileNameExtension = "xls";
                return Excel(title, period, fields, rows);
            }
            throw new NotSupportedException("Rendering format " + format + " is not supported.");
        }

        string Parameter(string name) => parameters.TryGetValue(name, out var v) ? v : null;

        static List<string[]> Rows(object value, List<string> fields)
        {
            var rows = new List<string[]>();
            if (value is DataTable table)
            {
                foreach (DataRow r in table.Rows)
                    rows.Add(fields.Select(f => table.Columns.Contains(f) ? Convert.ToString(r[f], CultureInfo.InvariantCulture) : "").ToArray());
            }
            else if (value is IEnumerable items)
            {
                foreach (var item in items)
                    rows.Add(fields.Select(f => Convert.ToString(item?.GetType().GetProperty(f)?.GetValue(item), CultureInfo.InvariantCulture) ?? "").ToArray());
            }
            return rows;
        }

        static byte[] Pdf(string title, string period, List<string> fields, List<string[]> rows)
        {
            // Courier is 0.6 em wide, so 85 characters of 10 pt fill the 515 pt between the margins:
            // a longer line goes on in the next line(s), broken at a space where it has one.
            const int width = 85;
            var lines = new List<string>();
            foreach (var row in new[] { string.Join(" | ", fields) }.Concat(rows.Select(r => string.Join(" | ", r))))
            {
                var line = row;
                for (int cut; line.Length > width; line = line.Substring(cut).TrimStart())
                {
                    cut = line.LastIndexOf(' ', width);
                    if (cut <= 0) cut = width;
                    lines.Add(line.Substring(0, cut));
                }
                lines.Add(line);
            }
            const int perPage = 48;
            var pages = new List<string>();
            for (int start = 0; start == 0 || start < lines.Count; start += perPage)
            {
                var text = new StringBuilder("BT /F1 14 Tf 40 800 Td (" + PdfText(title) + ") Tj /F1 10 Tf 0 -18 Td (" + PdfText(period) + ") Tj 0 -24 Td ");
                foreach (var line in lines.Skip(start).Take(perPage)) text.Append("(" + PdfText(line) + ") Tj 0 -15 Td ");
                pages.Add(text.Append("ET").ToString());
            }
            // Objects: 1 catalog, 2 page tree, 3 font, then a page and its content stream per page.
            var objects = new List<string>
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [" + string.Join(" ", pages.Select((p, i) => (4 + 2 * i) + " 0 R")) + "] /Count " + pages.Count + " >>",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Courier >>"
            };
            for (int i = 0; i < pages.Count; i++)
            {
                objects.Add("<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 3 0 R >> >> /Contents " + (5 + 2 * i) + " 0 R >>");
                objects.Add("<< /Length " + Encoding.ASCII.GetByteCount(pages[i]) + " >>\nstream\n" + pages[i] + "\nendstream");
            }
            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new List<int>();
            for (int i = 0; i < objects.Count; i++)
            {
                offsets.Add(pdf.Length);
                pdf.Append(i + 1).Append(" 0 obj\n").Append(objects[i]).Append("\nendobj\n");
            }
            int xref = pdf.Length;
            pdf.Append("xref\n0 ").Append(objects.Count + 1).Append("\n0000000000 65535 f \n");
            foreach (var o in offsets) pdf.Append(o.ToString("D10")).Append(" 00000 n \n");
            pdf.Append("trailer\n<< /Size ").Append(objects.Count + 1).Append(" /Root 1 0 R >>\nstartxref\n").Append(xref).Append("\n%%EOF\n");
            return Encoding.ASCII.GetBytes(pdf.ToString());
        }

        static string PdfText(string s) =>
            new string((s ?? "").Select(c => c < 32 || c > 126 ? '?' : c).ToArray()).Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)");

        static byte[] Excel(string title, string period, List<string> fields, List<string[]> rows)
        {
            var xml = new StringBuilder("<?xml version=\"1.0\"?>\n<?mso-application progid=\"Excel.Sheet\"?>\n")
                .Append("<Workbook xmlns=\"urn:schemas-microsoft-com:office:spreadsheet\" xmlns:ss=\"urn:schemas-microsoft-com:office:spreadsheet\">\n")
                .Append("<Worksheet ss:Name=\"Report\"><Table>\n");
            void Row(IEnumerable<string> cells) => xml.Append("<Row>")
                .Append(string.Concat(cells.Select(c => "<Cell><Data ss:Type=\"String\">" + SecurityElement.Escape(c ?? "") + "</Data></Cell>")))
                .Append("</Row>\n");
            Row(new[] { title });
            Row(new[] { period });
            Row(fields);
            foreach (var r in rows) Row(r);
            xml.Append("</Table></Worksheet>\n</Workbook>\n");
            return Encoding.UTF8.GetBytes(xml.ToString());
        }
    }
}
