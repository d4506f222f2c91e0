/*
 * Tests the report pages and the JSON actions that feed them. Each test opens a page, which must
 * answer 200, and stores records through process or master actions. It then reads a JSON action
 * and asserts that the stored value appears under a matching filter and is absent under a past
 * range, another location or another month. Rows goes through Site.Rows, which requires any Flag
 * in the reply to be true and returns the data array. Ids returned by Store, such as receipt,
 * scrap, change and letter numbers, are the keys for the later lookups, so each store must come
 * before the reads that use it.
 */
using System.Net;
using System.Text.Json;

namespace RFID_TMS.Tests;

/// <summary>Report pages: records stored through the process and master actions, read back through each page's JSON action.</summary>
public class ReportPageTests
{
    /// <summary>
    /// A fresh Site for each test instance, so each test signs in on its own cookies.
    /// </summary>
    readonly Site site = new Site();
    /// <summary>
    /// Every record is stored with this date_created. Range and the strDateStart pairs built from
    /// it therefore select the records stored by the test.
    /// </summary>
    static readonly string Today = DateTime.Today.ToString("yyyy-MM-dd");
    static readonly string Range = $"StartDate={Today}&EndDate={Today}";
    /// <summary>
    /// A month far in the past that no record stored today can fall in. It is the negative case for
    /// date filters.
    /// </summary>
    const string Past = "StartDate=2001-01-01&EndDate=2001-01-31";

    Task<string> Store(string page, string action, params (string, string)[] fields) => site.Store(page, action, fields);

    /// <summary>
    /// Returns the reply's data array. A Flag that is present but false fails the test before any
    /// row is examined.
    /// </summary>
    Task<List<JsonElement>> Rows(string path) => site.Rows(path);

    /// <summary>
    /// The comparison uses JsonElement.ToString, so a numeric field whose raw text is 5 matches
    /// "5", and a row that lacks the field never matches.
    /// </summary>
    async Task<bool> Holds(string path, string field, string value) => Site.Has(await Rows(path), field, value);

    /// <summary>
    /// Checks only the status and discards the page body.
    /// </summary>
    async Task Page(string name)
    {
        var (status, _) = await site.Get("/Report/" + name);
        Assert.Equal(HttpStatusCode.OK, status);
    }

    [Fact]
    public async Task Tyre_summary_and_tyre_list()
    {
        await site.SignIn();
        await Page("RepTire");
        await Store("/Master/Tire", "/Master/SetTire", ("tire_code", "TC-P1"), ("tire_name", "P"), ("brand_tire_id", "BT-P"), ("supplier_id", "SP-P"),
            ("tire_type_id", "TT1"), ("unique_code", "U"), ("size", "S"), ("pattern", "P"), ("otd", "1"), ("lr_single", "1"), ("lr_double", "1"),
            ("sp_single", "1"), ("sp_double", "1"), ("play_rating", "1"), ("price", "9"));
        // This action names its filters id_supplier and id_brand, while the export uses
        // supplier_id and brand_id.
        Assert.True(await Holds("/Report/getReportTire?id_supplier=SP-P&id_brand=BT-P", "tire_code", "TC-P1"));
        // Same supplier, different brand: the tyre must be left out, which shows that the brand
        // filter is applied.
        Assert.False(await Holds("/Report/getReportTire?id_supplier=SP-P&id_brand=BT-OTHER", "tire_code", "TC-P1"));
        await Page("RepTyreList");
        // The tyre list filters by brand, location and tyre code at once. Here location_id is "0".
        Assert.True(await Holds("/Report/getRptListTireDetail?brand_id=BT-P&location_id=0&tire_code=TC-P1", "tire_code", "TC-P1"));
    }

    [Fact]
    public async Task Registrations_by_date()
    {
        await site.SignIn();
        await Page("RepRegister");
        await Store("/Process/Register", "/Process/setProcessRegister", ("tire_id", "SN-PR1"), ("date_created", Today), ("rfid", "EPC-PR1"), ("location_id", "L1"));
        // The register report uses StartDate and EndDate and matches the stored tag by its rfid
        // field.
        Assert.True(await Holds("/Report/getReportRegister?" + Range, "rfid", "EPC-PR1"));
        Assert.False(await Holds("/Report/getReportRegister?" + Past, "rfid", "EPC-PR1"));
        await Page("RepRegisterVehicle");
        await Store("/Process/VehicleRegister", "/Process/setProcessVehicleRegister", ("vehicle_id", "VH-PR1"), ("date_created", Today), ("rfid", "EPC-PV1"), ("location_id", "L1"));
        // Vehicle registrations come from their own action, and the stored RFID must appear there.
        Assert.True(await Holds("/Report/getReportRFIDVehicleReg?" + Range, "rfid", "EPC-PV1"));
        Assert.False(await Holds("/Report/getReportRFIDVehicleReg?" + Past, "rfid", "EPC-PV1"));
    }

    [Fact]
    public async Task Maintenance_reports_by_date()
    {
        await site.SignIn();
        await Store("/Process/ServiceAndMaintenance", "/Process/setProcessMaintenance", ("inspect_setup_id", "IS01"), ("area_damage_id", "AD01"),
            ("date_created", Today), ("reason_id", "SR01"), ("data_observation", "[]"), ("vehicle_id", "VH1"), ("axis_id", "1"), ("location_id", "L1"),
            ("tire_id", "SN-PM1"), ("new_tire_id", "SN-PM2"), ("notes", "n"), ("km", "1"), ("time_start", "08:00"), ("time_end", "09:00"));
        // Some actions read their range as strDateStart and strDateEnd instead of StartDate and
        // EndDate, and this string supplies that form.
        var S = $"strDateStart={Today}&strDateEnd={Today}";
        // Each pair joins a page with its JSON action and the range parameters that action reads.
        foreach (var (page, path) in new[] {
            ("RepChangeTyre", "getRptChangeTyre?" + S), ("RepServiceMaintenance", "getReportService?" + Range),
            ("RepMaintenanceSchedule", "getReportMaintenanceSchedule?" + Range), ("RepTyrePerformance", "getRptChangeTyrePerformance?" + S),
            ("TireActivity", "getReportTracking?" + Range), ("RepTopInspectionTread", "getReportObservation?" + Range) })
        {
            await Page(page);
            // The path is passed as the assertion message, so a failure names the action that
            // missed the row.
            Assert.True(await Holds("/Report/" + path, "tire_id", "SN-PM1"), path);
            // Replace swaps both occurrences of Today, which turns the range into one past day on
            // both ends.
            Assert.False(await Holds("/Report/" + path.Replace(Today, "2001-01-01"), "tire_id", "SN-PM1"), path);
        }
        // The top-five tread depth action takes no filter, and the maintained tyre must be among
        // its rows.
        Assert.True(await Holds("/Report/getReportTopFiveTreadDepth", "tire_id", "SN-PM1"));
        var day = DateTime.Today;
        // The detail is selected by year, month and day taken from today, with group_id set to
        // "0".
        Assert.True(await Holds($"/Report/getRptChangeTyrePerformanceDetail?year={day.Year}&month={day.Month}&date={day.Day}&group_id=0", "tire_id", "SN-PM1"));
        // AddDays rolls over month and year boundaries, so on the first of a month this gives the
        // last day of the previous month.
        day = day.AddDays(-1);
        Assert.False(await Holds($"/Report/getRptChangeTyrePerformanceDetail?year={day.Year}&month={day.Month}&date={day.Day}&group_id=0", "tire_id", "SN-PM1"));
    }

    [Fact]
    public async Task Scrap_and_disposal_by_date()
    {
        await site.SignIn();
        await Page("RepScrap");
        // The scrap id returned by Store is the key that the report rows are matched on.
        var scrap = await Store("/Process/TireScrap", "/Process/setProcessScrap", ("date_created", Today), ("tire_id", "SN-PS1"), ("area_damage_id", "AD01"), ("description", "d"), ("reason_id", "SR01"));
        Assert.True(await Holds("/Report/getReportScrap?" + Range, "scrap_id", scrap));
        Assert.False(await Holds("/Report/getReportScrap?" + Past, "scrap_id", scrap));
        await Page("RepDisposal");
        // The tyre scrapped above is now disposed of, and the disposal report matches it by
        // tire_id.
        await Store("/Process/TireDispose", "/Process/setProcessDisposal", ("date_created", Today), ("description", "d"), ("location_id", "L9"), ("data", "[{\"tire_id\":\"SN-PS1\"}]"));
        Assert.True(await Holds("/Report/getReportDisposal?" + Range, "tire_id", "SN-PS1"));
        Assert.False(await Holds("/Report/getReportDisposal?" + Past, "tire_id", "SN-PS1"));
    }

    [Fact]
    public async Task Outbound_and_inbound_by_date_and_location()
    {
        await site.SignIn();
        // One serial that goes out to LOC-PO and comes back in at LOC-PI.
        var tyres = "[{\"serial_number\":\"SN-PO1\",\"tire_code\":\"TC1\"}]";
        await Store("/Process/Outbound", "/Process/setProcessOutbound", ("location_id", "LOC-PO"), ("date_created", Today), ("description", "d"), ("data", tyres));
        await Store("/Process/Inbound", "/Process/setProcessInbound", ("location_id", "LOC-PI"), ("date_created", Today), ("description", "d"), ("data", tyres));
        var S = $"strDateStart={Today}&strDateEnd={Today}";
        await Page("RepOutbound");
        Assert.True(await Holds($"/Report/getReportOutbound?{S}&location_id=LOC-PO", "serial_number", "SN-PO1"));
        // The date range is the same but the location differs, so the row must be filtered out.
        Assert.False(await Holds($"/Report/getReportOutbound?{S}&location_id=LOC-OTHER", "serial_number", "SN-PO1"));
        await Page("RepInbound");
        Assert.True(await Holds($"/Report/getReportInbound?{S}&location_id=LOC-PI", "serial_number", "SN-PO1"));
        // The location matches but the range lies in the past.
        Assert.False(await Holds($"/Report/getReportInbound?strDateStart=2001-01-01&strDateEnd=2001-01-02&location_id=LOC-PI", "serial_number", "SN-PO1"));
    }

    [Fact]
    public async Task Vehicle_changes_and_their_detail()
    {
        await site.SignIn();
        await Page("RepChangeVehicle");
        // The change number returned by Store keys every lookup below. The new list holds one
        // vehicle, VH-NEW.
        var no = await Store("/Master/Fleet", "/Master/setVehicleChangeFromFds", ("fleet_id", "FL-PC"), ("fleet_name", "F"), ("location_type_id", "LT01"),
            ("description", "d"), ("data_old", "[]"), ("data", "[{\"vehicle_id\":\"VH-NEW\"}]"));
        var S = $"strDateStart={Today}&strDateEnd={Today}";
        Assert.True(await Holds("/Report/getRptVehicleChange?" + S, "vhc_change_no", no));
        Assert.False(await Holds("/Report/getRptVehicleChange?strDateStart=2001-01-01&strDateEnd=2001-01-02", "vhc_change_no", no));
        // The Rdl variant takes the same range and must also contain the change.
        Assert.True(await Holds("/Report/getRptVehicleChangeRdl?" + S, "vhc_change_no", no));
        // The detail is looked up by change number and must list the new vehicle from data.
        Assert.True(await Holds("/Report/getRptVehicleChangeDetail?vhc_change_no=" + no, "vehicle_id", "VH-NEW"));
    }

    [Fact]
    public async Task Lost_and_found_letters_by_date()
    {
        await site.SignIn();
        var tyres = "[{\"serial_number\":\"SN-PL1\",\"tire_code\":\"TC1\"}]";
        // Letters are stored with letter_no left empty, and the stored letter's number comes back
        // as the id.
        var lost = await Store("/Process/TyreLose", "/Process/setProcessLoose", ("letter_no", ""), ("letter_date", Today), ("shift_groud_merch", "A"), ("location_id", "L1"),
            ("vehicle_id", "V1"), ("mechanic", "M"), ("description", "d"), ("photo", ""), ("date_created", Today), ("data", tyres));
        var found = await Store("/Process/TyreFound", "/Process/setProcessFound", ("letter_no", ""), ("letter_date", Today), ("shift_groud_merch", "A"), ("location_id", "L1"),
            ("finder", "F"), ("qty_found", "1"), ("description", "d"), ("photo", ""), ("date_created", Today), ("data", tyres));
        await Page("RepTyreLose");
        // Letter lists are read from Process actions, not Report actions, and they take
        // strDateStart and strDateEnd.
        Assert.True(await Holds($"/Process/getLetterLoose?strDateStart={Today}&strDateEnd={Today}", "letter_no", lost));
        Assert.False(await Holds("/Process/getLetterLoose?strDateStart=2001-01-01&strDateEnd=2001-01-02", "letter_no", lost));
        await Page("RepTyreFound");
        // Only the positive case is checked for found letters.
        Assert.True(await Holds($"/Process/getLetterFound?strDateStart={Today}&strDateEnd={Today}", "letter_no", found));
    }

    [Fact]
    public async Task Team_schedules_by_year_and_month()
    {
        await site.SignIn();
        await Page("RepTeamSchedule");
        // A schedule for a fixed year and month. The report is filtered on those values, not on
        // date_created.
        await Store("/Master/Schedule", "/Master/SetSchedule", ("year", "2032"), ("month", "3"), ("date", "4"), ("group_id", "GR-PT"), ("location_id", "L1"),
            ("shift_id", "SH1"), ("date_created", Today));
        Assert.True(await Holds("/Report/getRptScheduleEmployee?year=2032&month=3", "group_id", "GR-PT"));
        // Same year, next month: the group must not appear.
        Assert.False(await Holds("/Report/getRptScheduleEmployee?year=2032&month=4", "group_id", "GR-PT"));
        // dataSE carries schedule-employee rows, and the detail below is found by the tsch_id
        // given here.
        await Store("/Master/ScheduleEmployee", "/Master/SetScheduleEmpoyee", ("date_created", Today), ("dataSE", "[{\"tsch_id\":\"TS-PT\",\"position_id\":\"P1\",\"emp_id\":\"E-PT\"}]"));
        Assert.True(await Holds("/Report/getRptScheduleEmployeeDetail?tsch_id=TS-PT", "emp_id", "E-PT"));
    }

    [Fact]
    public async Task Tyre_tracking_and_receipt_reports()
    {
        await site.SignIn();
        // A receipt of two serials that share tyre code TC-PT. The returned receipt number keys
        // the detail lookups.
        var no = await Store("/Process/PopUpInboundAtStore", "/Process/setProcessReceive", ("receive_no", ""), ("date_created", Today), ("supplier_id", "SP1"),
            ("description", "d"), ("data_detail_serial_number", "[{\"serial_number\":\"SN-PT1\",\"tire_code\":\"TC-PT\"},{\"serial_number\":\"SN-PT2\",\"tire_code\":\"TC-PT\"}]"));
        await Page("Tracking");
        // A search for one serial of the receipt finds that tyre alone.
        Assert.Equal("SN-PT1", Assert.Single(await site.Rows("/Master/getMasterTireForTracking?request_term=SN-PT1")).GetProperty("serial_number").GetString());
        // Tracking by tyre code leads back to the receipt that brought the tyre in.
        Assert.True(await Holds("/Master/getRptTracking?tire_code=TC-PT", "receive_no", no));
        Assert.True(await Holds("/Report/getReportReceive?" + Range, "receive_no", no));
        // Past range: the receipt must be absent.
        Assert.False(await Holds("/Report/getReportReceive?" + Past, "receive_no", no));
        Assert.True(await Holds("/Report/getReceiveDetail?receive_no=" + no, "serial_number", "SN-PT1"));
        Assert.True(await Holds("/Report/getReportInboundStoreDetail?receive_no=" + no, "serial_number", "SN-PT1"));

        // The token from the input-SN popup is sent as the request header on the next post.
        var token = await site.OpenPage("/Process/PopUpInputSN");
        // One serial is entered against the receipt, and qty_record matches that single entry.
        await site.PostForm("/Process/setProcessInputSN", new() { ["receive_no"] = no, ["date_created"] = Today, ["tire_code"] = "TC-PT", ["qty_record"] = "1",
            ["data"] = "[{\"serial_number\":\"SN-PT2\"}]" }, token);
        Assert.True(await Holds($"/Report/getReceiveDetailSN?receive_no={no}&tire_code=TC-PT", "serial_number", "SN-PT2"));
        // This action is posted to without a token. Its body is searched as plain text rather than
        // parsed as rows.
        var (_, posted) = await site.PostForm("/Report/getRptInboundStoreDetail", new() { ["receive_no"] = no, ["tire_code"] = "TC-PT" });
        Assert.Contains("SN-PT2", posted);
    }

    [Fact]
    public async Task Consignment_reports()
    {
        await site.SignIn();
        // One code-and-quantity line in data plus one serial. The returned consignment number keys
        // the lookups.
        var no = await Store("/Process/PopUpInputConsignment", "/Process/setProcessConsignment", ("cons_rcv_no", ""), ("date_created", Today), ("supplier_id", "SP1"),
            ("description", "d"), ("data", "[{\"tire_code\":\"TC-PK\",\"qty\":\"1\"}]"), ("data_detail_serial_number", "[{\"serial_number\":\"SN-PK1\",\"tire_code\":\"TC-PK\"}]"));
        Assert.True(await Holds("/Report/getReportConsignment?" + Range, "cons_rcv_no", no));
        Assert.False(await Holds("/Report/getReportConsignment?" + Past, "cons_rcv_no", no));
        // The consignment detail reads the number from receive_no.
        Assert.True(await Holds("/Report/getReportConsDetail?receive_no=" + no, "tire_code", "TC-PK"));
        // The serials are posted for by consignment number and tyre code, and the answer is
        // searched as text.
        var (_, posted) = await site.PostForm("/Report/getReportConsSN", new() { ["receive_no"] = no, ["tire_code"] = "TC-PK" });
        Assert.Contains("SN-PK1", posted);
    }

    [Fact]
    public async Task Dashboard_counts_grow_with_the_records()
    {
        await site.SignIn();
        await Page("Overview");
        await Page("Default");
        // Takes the row whose name equals the reason id SR-DASH and reads its total.
        // FirstOrDefault yields 0 when no such row exists, so on a fresh database before is 0 and
        // the check after one scrap expects 1.
        async Task<int> Count(string path) =>
            (await Rows(path)).Where(r => r.GetProperty("name").GetString() == "SR-DASH").Select(r => r.GetProperty("total").GetInt32()).FirstOrDefault();
        // The overall count is taken before storing, because earlier scraps with this reason would
        // otherwise upset the comparison.
        var before = await Count("/Report/getTireScrapReporting");
        await Store("/Process/TireScrap", "/Process/setProcessScrap", ("date_created", Today), ("tire_id", "SN-PD1"), ("area_damage_id", "AD01"), ("description", "d"), ("reason_id", "SR-DASH"));
        Assert.Equal(before + 1, await Count("/Report/getTireScrapReporting"));
        // Within today's range the reason counts exactly one scrap, the one stored just above.
        Assert.Equal(1, await Count($"/Report/getScrapTire?startDate={Today}&EndDate={Today}"));
        // A past range gives no row for the reason, and Count turns that into 0.
        Assert.Equal(0, await Count("/Report/getScrapTire?startDate=2001-01-01&EndDate=2001-01-02"));
        // This year's scrap figures hold today's scrap.
        Assert.Equal(1, await Count("/Report/getRptTireScrap"));
        // The per-reason yearly figures hold the same single scrap.
        Assert.Equal(1, await Count("/Report/getRptTireScrapReason"));
    }
}
