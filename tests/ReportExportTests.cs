/*
 * Tests the report exports from end to end. Each test signs in and stores records through the
 * program's own form actions. It then requests each export twice, once as PDF and once as Excel,
 * and checks that both files contain the stored identifiers. Export handles the two-step download:
 * the report action answers with a redirect script, and the generated file behind that link is
 * then fetched. PdfLines extracts the text a PDF shows so that ExportHolds can search both formats
 * for the same values. Each test uses its own value prefixes, such as SN-EM or SN-ES, so it looks
 * only for the records it stored itself.
 */
using System.Net;
using System.Text.RegularExpressions;

namespace RFID_TMS.Tests;

/// <summary>Every export: records stored through the program's own actions, then rendered to PDF and Excel.</summary>
public class ReportExportTests
{
    /// <summary>
    /// xUnit builds a new instance of the class for each test, so each test gets its own Site and
    /// cookie jar and has to sign in by itself.
    /// </summary>
    readonly Site site = new Site();
    /// <summary>
    /// Every record is stored with date_created set to this value. A range that starts and ends on
    /// it therefore selects the records stored by the test.
    /// </summary>
    static readonly string Today = DateTime.Today.ToString("yyyy-MM-dd");
    /// <summary>
    /// This is the common date filter. Both ends fall on the same day, and the export actions read
    /// the bounds as StartDate and EndDate.
    /// </summary>
    static readonly string Range = $"StartDate={Today}&EndDate={Today}";

    /// <summary>
    /// Forwards to Site.Store. That method opens the page to get its antiforgery token, posts the
    /// fields, asserts that the reply reports success and returns the reply's id, or null when the
    /// reply has none.
    /// </summary>
    Task<string> Store(string page, string action, params (string, string)[] fields) => site.Store(page, action, fields);

    /// <summary>Calls an export as PDF and as Excel, follows the script's ~/ReportTemp/ link and returns both files' text.</summary>
    async Task<(string Pdf, string Excel)> Export(string action, string query)
    {
        // The loop runs "true" first, so files[0] holds the PDF and files[1] holds the Excel file,
        // and the checks below depend on that order.
        var files = new List<string>();
        foreach (var pdf in new[] { "true", "false" })
        {
            // The report action does not answer with the file itself. It answers with a script
            // that sets window.location.href, and that answer must still come back with status
            // 200.
            var (status, script) = await site.Get($"/Report/{action}?{query}&isPdf={pdf}");
            Assert.Equal(HttpStatusCode.OK, status);
            // The capture ends at the first apostrophe, so the link must be written in single
            // quotes. If there is no match, the assertion message includes the whole script.
            var link = Regex.Match(script, "window.location.href='([^']+)'");
            Assert.True(link.Success, action + ": " + script);
            // The relative link resolves against the client's BaseAddress. GetByteArrayAsync
            // throws when the status is not a success, so a link to a missing file fails the test
            // here.
            var bytes = await site.Http.GetByteArrayAsync(link.Groups[1].Value);
            // Decoding the file as UTF-8 keeps plain ASCII text operators and XML readable. Binary
            // parts turn into replacement characters, so PdfLines only finds text that the PDF
            // stores uncompressed.
            files.Add(System.Text.Encoding.UTF8.GetString(bytes));
        }
        // Every PDF starts with the %PDF- header. The namespace checked on the next line marks the
        // XML Spreadsheet format, so the Excel export is XML text rather than a zipped workbook.
        Assert.StartsWith("%PDF-", files[0]);
        Assert.Contains("urn:schemas-microsoft-com:office:spreadsheet", files[1]);
        return (files[0], files[1]);
    }

    /// <summary>The text lines a PDF shows.</summary>
    static List<string> PdfLines(string pdf) => Regex.Matches(pdf, @"\(((?:\\.|[^\\)])*)\) Tj").Select(m => m.Groups[1].Value).ToList();

    /// <summary>
    /// PDF check: all shown lines are joined with spaces. A value split across two Tj lines, such
    /// as "Export check" followed by "one", is found again when the break fell on a space. Excel
    /// check: the value must make up a whole cell's text, so "&gt;SN-EM1&lt;" does not match inside
    /// "SN-EM10".
    /// </summary>
    async Task ExportHolds(string action, string query, params string[] values)
    {
        // Each call fetches a fresh pair of files, and every value is then checked against the
        // same pair.
        var (pdf, excel) = await Export(action, query);
        foreach (var v in values)
        {
            Assert.Contains(v, string.Join(" ", PdfLines(pdf)));
            Assert.Contains(">" + v + "<", excel);
        }
    }

    [Fact]
    public async Task Tyre_master_and_summary()
    {
        // SignIn posts the login form, and the cookie it sets carries the session into the Store
        // and Get calls that follow.
        await site.SignIn();
        // Both tyres share brand BT-E and supplier SP-E, so each brand or supplier filter below
        // must return both codes.
        foreach (var code in new[] { "TC-E1", "TC-E2" })
            await Store("/Master/Tire", "/Master/SetTire", ("tire_code", code), ("tire_name", "Export " + code), ("brand_tire_id", "BT-E"), ("supplier_id", "SP-E"),
                ("tire_type_id", "TT1"), ("unique_code", "U"), ("size", "S"), ("pattern", "P"), ("otd", "1"), ("lr_single", "1"), ("lr_double", "1"),
                ("sp_single", "1"), ("sp_double", "1"), ("play_rating", "1"), ("price", "9"));
        // The tyre's creator is the signed-in user who stored it.
        await ExportHolds("ReportMasterTyre", "brand_id=BT-E", "TC-E1", "TC-E2", "ADM001");
        // The summary export is filtered by supplier and brand together. Both stored tyres match
        // the two values.
        await ExportHolds("ReportTire", "supplier_id=SP-E&brand_id=BT-E", "TC-E1", "TC-E2");
    }

    [Fact]
    public async Task Registrations()
    {
        await site.SignIn();
        // Each pass registers one tyre and one vehicle, each with its own RFID value. The two
        // exports must therefore list two rows apiece.
        foreach (var n in new[] { "1", "2" })
        {
            await Store("/Process/Register", "/Process/setProcessRegister", ("tire_id", "SN-ER" + n), ("date_created", Today), ("rfid", "EPC-ER" + n), ("location_id", "L1"));
            await Store("/Process/VehicleRegister", "/Process/setProcessVehicleRegister", ("vehicle_id", "VH-ER" + n), ("date_created", Today), ("rfid", "EPC-EV" + n), ("location_id", "L1"));
        }
        await ExportHolds("ReportTireRegister", Range, "EPC-ER1", "EPC-ER2");
        await ExportHolds("ReportVehicleReg", Range, "EPC-EV1", "EPC-EV2");
    }

    [Fact]
    public async Task Receipts_and_consignments()
    {
        await site.SignIn();
        // Two serial numbers that share one tyre code. The receipt below stores them as they are.
        var sns = "[{\"serial_number\":\"SN-EC1\",\"tire_code\":\"TC1\"},{\"serial_number\":\"SN-EC2\",\"tire_code\":\"TC1\"}]";
        // receive_no is left empty, and the stored receipt's number comes back as the reply's id.
        await Store("/Process/PopUpInboundAtStore", "/Process/setProcessReceive", ("receive_no", ""), ("date_created", Today), ("supplier_id", "SP1"), ("description", "d"),
            ("data_detail_serial_number", sns));
        // The consignment reuses the list with the prefix swapped, so SN-EC1 becomes SN-EK1. Its
        // rows are therefore distinct from the receipt's rows, and data "[]" sends no per-code
        // lines.
        await Store("/Process/PopUpInputConsignment", "/Process/setProcessConsignment", ("cons_rcv_no", ""), ("date_created", Today), ("supplier_id", "SP1"),
            ("description", "d"), ("data", "[]"), ("data_detail_serial_number", sns.Replace("SN-EC", "SN-EK")));
        await ExportHolds("ReportReceive", Range, "SN-EC1", "SN-EC2");
        // The ForExcel variant is still called with both isPdf values, and each answer has to pass
        // both file checks.
        await ExportHolds("ReportReceiveForExcel", Range, "SN-EC1", "SN-EC2");
        await ExportHolds("ReportConsignment", Range, "SN-EK1", "SN-EK2");
        await ExportHolds("ReportConsignmentForExcel", Range, "SN-EK1", "SN-EK2");
    }

    [Fact]
    public async Task Outbound_and_inbound()
    {
        await site.SignIn();
        // The same two serials are sent out to LOC-EO and brought in at LOC-EI. The location
        // filter is what separates the outbound reports from the inbound ones.
        var tyres = "[{\"serial_number\":\"SN-EO1\",\"tire_code\":\"TC1\"},{\"serial_number\":\"SN-EO2\",\"tire_code\":\"TC1\"}]";
        await Store("/Process/Outbound", "/Process/setProcessOutbound", ("location_id", "LOC-EO"), ("date_created", Today), ("description", "d"), ("data", tyres));
        await Store("/Process/Inbound", "/Process/setProcessInbound", ("location_id", "LOC-EI"), ("date_created", Today), ("description", "d"), ("data", tyres));
        await ExportHolds("ReportOutbound", Range + "&location_id=LOC-EO", "SN-EO1", "SN-EO2");
        await ExportHolds("ReportOutboundExcel", Range + "&location_id=LOC-EO", "SN-EO1", "SN-EO2");
        // Inbound is filtered by LOC-EI, and the serials it must show are the SN-EO ones stored
        // above.
        await ExportHolds("ReportInbound", Range + "&location_id=LOC-EI", "SN-EO1", "SN-EO2");
        await ExportHolds("ReportInboundExcel", Range + "&location_id=LOC-EI", "SN-EO1", "SN-EO2");
    }

    [Fact]
    public async Task Service_and_maintenance_reports()
    {
        await site.SignIn();
        // Two maintenance records. Each replaces old tyre SN-EM n with new tyre SN-EN n, and the
        // reports are expected to show the old ids.
        foreach (var n in new[] { "1", "2" })
            await Store("/Process/ServiceAndMaintenance", "/Process/setProcessMaintenance", ("inspect_setup_id", "IS01"), ("area_damage_id", "AD01"),
                ("date_created", Today), ("reason_id", "SR01"), ("data_observation", "[]"), ("vehicle_id", "VH1"), ("axis_id", "1"), ("location_id", "L1"),
                ("tire_id", "SN-EM" + n), ("new_tire_id", "SN-EN" + n), ("notes", "n"), ("km", "1"), ("time_start", "08:00"), ("time_end", "09:00"));
        // All six date-ranged reports take the same Range and must list both maintained tyres.
        foreach (var action in new[] { "ReportTireActivity", "ReportTireInspection", "ReportService", "ReportSchMaintenance", "ReportChangeTyre", "ReportChangeTyrePerformance" })
            await ExportHolds(action, Range, "SN-EM1", "SN-EM2");
        // This export takes no date range, and it must still list both tyres stored above.
        await ExportHolds("ReportTop5Tread", "x=0", "SN-EM1", "SN-EM2");
        // A date written with slashes stays one path value of the backend call.
        var slashed = Uri.EscapeDataString(DateTime.Today.ToString("yyyy/MM/dd", System.Globalization.CultureInfo.InvariantCulture));
        // InvariantCulture makes each / in the format a literal slash, because in a custom format
        // / stands for the culture's date separator. EscapeDataString then encodes it as %2F, so
        // yyyy/MM/dd reaches the server as yyyy%2FMM%2Fdd.
        await ExportHolds("ReportTireInspection", $"StartDate={slashed}&EndDate={slashed}", "SN-EM1");
        // Each export writes its own file: two requests on one day get two links.
        var links = new List<string>();
        // The same report is requested twice with the same range and only the href is taken. The
        // status is not checked here because Export already covers it.
        for (int i = 0; i < 2; i++) links.Add(Regex.Match((await site.Get($"/Report/ReportTireInspection?{Range}&isPdf=true")).Body, "href='([^']+)'").Groups[1].Value);
        // Equal links would mean that the second request overwrote the first file.
        Assert.NotEqual(links[0], links[1]);
    }

    [Fact]
    public async Task Scrap_and_disposal()
    {
        await site.SignIn();
        foreach (var n in new[] { "1", "2" })
            await Store("/Process/TireScrap", "/Process/setProcessScrap", ("date_created", Today), ("tire_id", "SN-ES" + n), ("area_damage_id", "AD01"), ("description", "d"), ("reason_id", "SR01"));
        // The disposal lists the two scrapped tyres by tire_id, so the scrap and disposal reports
        // must share serials.
        await Store("/Process/TireDispose", "/Process/setProcessDisposal", ("date_created", Today), ("description", "d"), ("location_id", "L9"),
            ("data", "[{\"tire_id\":\"SN-ES1\"},{\"tire_id\":\"SN-ES2\"}]"));
        await ExportHolds("ReportTireScrap", Range, "SN-ES1", "SN-ES2");
        await ExportHolds("ReportTireDisposal", Range, "SN-ES1", "SN-ES2");
        await ExportHolds("ReportTireDisposalExcel", Range, "SN-ES1", "SN-ES2");
    }

    [Fact]
    public async Task Lost_and_found_letters()
    {
        await site.SignIn();
        var tyres = "[{\"serial_number\":\"SN-EL1\",\"tire_code\":\"TC1\"},{\"serial_number\":\"SN-EL2\",\"tire_code\":\"TC1\"}]";
        // letter_no is left empty and photo is sent empty. The two tyres travel in data as JSON.
        await Store("/Process/TyreLose", "/Process/setProcessLoose", ("letter_no", ""), ("letter_date", Today), ("shift_groud_merch", "A"), ("location_id", "L1"),
            ("vehicle_id", "V1"), ("mechanic", "M"), ("description", "d"), ("photo", ""), ("date_created", Today), ("data", tyres));
        // qty_found is "2", which matches the two serials in data.
        await Store("/Process/TyreFound", "/Process/setProcessFound", ("letter_no", ""), ("letter_date", Today), ("shift_groud_merch", "A"), ("location_id", "L1"),
            ("finder", "F"), ("qty_found", "2"), ("description", "d"), ("photo", ""), ("date_created", Today), ("data", tyres));
        await ExportHolds("ReportTireLoose", Range, "SN-EL1", "SN-EL2");
        // Its rows are wider than the page: they go on in the next lines, each within the page.
        var (pdf, _) = await Export("ReportTireLoose", Range);
        // 85 is the widest line allowed after wrapping. Escape backslashes inside a PDF string
        // count toward the length, and the assertion prints any line that is too long.
        Assert.All(PdfLines(pdf), line => Assert.True(line.Length <= 85, line));
        // The found letter reuses the same serials as the lost letter stored above.
        await ExportHolds("ReportTireFound", Range, "SN-EL1", "SN-EL2");
    }

    [Fact]
    public async Task User_log_vehicle_changes_and_schedules()
    {
        await site.SignIn();
        // setUserLog records its activity text from a plain GET. The %20 sequences decode to
        // spaces, so the log holds "Export check one".
        await site.GetJson("/Master/setUserLog?activity=Export%20check%20one");
        await site.GetJson("/Master/setUserLog?activity=Export%20check%20two");
        await ExportHolds("ReportUserLog", Range, "Export check one", "Export check two");

        // Fleet changes with empty old and new vehicle lists. Only fleet_id tells the two rows
        // apart in the export.
        foreach (var n in new[] { "1", "2" })
            await Store("/Master/Fleet", "/Master/setVehicleChangeFromFds", ("fleet_id", "FL-EV" + n), ("fleet_name", "F"), ("location_type_id", "LT01"),
                ("description", "d"), ("data_old", "[]"), ("data", "[]"));
        await ExportHolds("ReportChangeVehicle", Range, "FL-EV1", "FL-EV2");

        // The schedule export filters by year and month rather than by a date range, so the query
        // below repeats the stored year and month.
        foreach (var g in new[] { "GR-E1", "GR-E2" })
            await Store("/Master/Schedule", "/Master/SetSchedule", ("year", "2031"), ("month", "7"), ("date", "1"), ("group_id", g), ("location_id", "L1"),
                ("shift_id", "SH1"), ("date_created", Today));
        await ExportHolds("ReportScheduleEmployee", "year=2031&month=7", "GR-E1", "GR-E2");
    }

    [Fact]
    public async Task A_date_of_0_is_labelled_today_and_an_empty_range_gives_no_rows()
    {
        // One log entry is added so that the range-filtered report has a row to leave out.
        await site.SignIn();
        await site.GetJson("/Master/setUserLog?activity=Label%20check");
        // StartDate=0 and EndDate=0 ask for the report's dated label, which is checked below.
        var (pdf, _) = await Export("ReportUserLog", "StartDate=0&EndDate=0");
        // The month name is formatted in the test process's current culture, so this check needs
        // the server to write the same culture's name.
        Assert.Contains("Per " + DateTime.Now.ToString("dd-MMMM-yyyy"), pdf);
        // A range long past that no stored record falls in.
        var (emptyPdf, emptyExcel) = await Export("ReportUserLog", "StartDate=2001-01-01&EndDate=2001-01-02");
        Assert.DoesNotContain("Label check", emptyPdf);
        // With no matching record the Excel file keeps exactly three bare <Row> tags. Any data row
        // written as a bare <Row> would push the count above three.
        Assert.Equal(3, Regex.Matches(emptyExcel, "<Row>").Count);
    }
}
