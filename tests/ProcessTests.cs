/*
 * Walks the Process workflows end to end: receiving, RFID registration, outbound and inbound
 * moves, stock counts, fitting tyres to units, lost and found letters, service, scrap and
 * disposal. Each test opens a page for its token and posts a form, and Post checks its success
 * flag. The test then reads lists under /Process/ or /Master/ to find the record number that the
 * backend returned in id. Detail rows are sent as JSON strings built by Rows or written inline.
 * Many tests also open related pop-up and checkpoint pages and pass when those pages load.
 */
using System.Net;
using System.Text.Json;

namespace RFID_TMS.Tests;

public class ProcessTests
{
    readonly Site site = new Site();
    string token;
    /// <summary>
    /// Set once, when the class is first used, so saves and date-range queries in a test all use
    /// the same day.
    /// </summary>
    static readonly string Today = DateTime.Today.ToString("yyyy-MM-dd");

    async Task Open(string page)
    {
        await site.SignIn();
        token = await site.OpenPage("/Process/" + page);
    }

    /// <summary>
    /// Unlike the Master helper, this also fails the test when success is false, so every set
    /// posted through it must report success.
    /// </summary>
    async Task<JsonElement> Post(string action, params (string, string)[] fields)
    {
        var (status, body) = await site.PostForm("/Process/" + action, fields.ToDictionary(f => f.Item1, f => f.Item2), token);
        Assert.True(status == HttpStatusCode.OK, action + ": " + status + " " + body);
        var reply = JsonDocument.Parse(body).RootElement;
        Assert.True(reply.GetProperty("success").GetBoolean(), action + ": " + body);
        return reply;
    }

    /// <summary>
    /// Paths are given whole, because checks read from both /Process/ and /Master/.
    /// </summary>
    Task<List<JsonElement>> List(string path) => site.Rows(path);

    /// <summary>
    /// Serialises one object per serial, each with tire_code TC1. Rows("SN-R1", "SN-R2") gives a
    /// two-element array of serial_number and tire_code objects.
    /// </summary>
    static string Rows(params string[] serials) =>
        JsonSerializer.Serialize(serials.Select(s => new { serial_number = s, tire_code = "TC1" }));

    static bool Has(List<JsonElement> rows, string field, string value) => Site.Has(rows, field, value);

    [Fact]
    public async Task Tyres_are_received_at_the_store()
    {
        await Open("InboundAtStore");
        // The receive form is posted from the pop-up, so the pop-up is opened and its token
        // replaces the one from InboundAtStore.
        token = await site.OpenPage("/Process/PopUpInboundAtStore");
        // An empty receive_no leaves the numbering to the backend, which returns the new number in
        // id for the lookups below.
        var no = (await Post("setProcessReceive", ("receive_no", ""), ("date_created", Today), ("supplier_id", "SP-R"), ("description", "PO 1"),
            ("data_detail_serial_number", Rows("SN-R1", "SN-R2")))).GetProperty("id").GetString();
        Assert.True(Has(await List($"/Process/getProcessReceive?strDateStart={Today}&strDateEnd={Today}&supplier_id=SP-R"), "receive_no", no));
        // A date range in the past, with the same supplier, returns nothing, so the dates filter
        // the list.
        Assert.Empty(await List($"/Process/getProcessReceive?strDateStart=2001-01-01&strDateEnd=2001-01-31&supplier_id=SP-R"));
        Assert.Equal(2, (await List("/Process/getProcessReceiveDetail?receive_no=" + no)).Count);
        // The Process and the Master detail routes both return the two serials sent.
        Assert.Equal(2, (await List("/Master/getMasterReceiveDetail?receive_no=" + no)).Count);

        token = await site.OpenPage("/Process/PopUpInputSN");
        // Adds one more serial to the same receipt by its receive_no; only the success flag is
        // checked.
        await Post("setProcessInputSN", ("receive_no", no), ("date_created", Today), ("tire_code", "TC1"), ("qty_record", "1"), ("data", "[{\"serial_number\":\"SN-R3\"}]"));
    }

    [Fact]
    public async Task Tyres_are_received_at_the_consignment_warehouse()
    {
        await Open("ConsignmentWarehouse");
        token = await site.OpenPage("/Process/PopUpInputConsignment");
        var no = (await Post("setProcessConsignment", ("cons_rcv_no", ""), ("date_created", Today), ("supplier_id", "SP-C"), ("description", "c"),
            ("data", "[{\"tire_code\":\"TC1\",\"qty\":\"2\"}]"), ("data_detail_serial_number", Rows("SN-C1", "SN-C2")))).GetProperty("id").GetString();
        // The list is queried with supplier_id 0 although the receipt was saved under SP-C, and
        // the new number is still expected in it.
        Assert.True(Has(await List($"/Process/getProcessConsignment?strDateStart={Today}&strDateEnd={Today}&supplier_id=0"), "cons_rcv_no", no));
        // One detail row is expected: data had one tire_code line with qty 2, while the two
        // serials went in data_detail_serial_number.
        Assert.Single(await List("/Process/getProcessConsignmentDetail?receive_no=" + no));
    }

    [Fact]
    public async Task Tyre_rfids_are_registered_and_removed()
    {
        await Open("Register");
        await Post("setProcessRegister", ("tire_id", "SN-G1"), ("date_created", Today), ("rfid", "E200-G1"), ("location_id", "LOC1"));
        Assert.True(Has(await List($"/Process/getProcessRegister?StartDate={Today}&EndDate={Today}"), "rfid", "E200-G1"));
        Assert.True(Has(await List("/Process/getProcessRegisterAll"), "tire_id", "SN-G1"));
        Assert.True(Has(await List("/Master/getLookUpEPC?tire_id=SN-G1&request_term=E200"), "rfid", "E200-G1"));
        // This delete goes to the Master controller with the Register page's token, and its body
        // is checked as text for Data deleted.
        var (_, del) = await site.PostForm("/Master/DelTireRegister", new() { ["ID_Register"] = "SN-G1" }, token);
        Assert.Contains("Data deleted", del);
        Assert.False(Has(await List("/Process/getProcessRegisterAll"), "tire_id", "SN-G1"));
        // RegisterInStore is only opened, to check that it loads.
        await site.OpenPage("/Process/RegisterInStore");
    }

    [Fact]
    public async Task Vehicle_rfids_are_registered()
    {
        await Open("VehicleRegister");
        await Post("setProcessVehicleRegister", ("vehicle_id", "VH-G1"), ("date_created", Today), ("rfid", "E300-V1"), ("location_id", "LOC1"));
        Assert.True(Has(await List($"/Process/getProcessVehicleRegister?StartDate={Today}&EndDate={Today}"), "rfid", "E300-V1"));
        Assert.True(Has(await List("/Process/getProcessVehicleRegisterAll"), "vehicle_id", "VH-G1"));
        await site.OpenPage("/Process/VehicleRegisterStore");
    }

    [Fact]
    public async Task Tyres_go_out_and_come_back_in()
    {
        await Open("Outbound");
        // Outbound and inbound both send SN-O1, so the tyre that left is the same one booked back
        // in.
        var outNo = (await Post("setProcessOutbound", ("location_id", "LOC-O"), ("date_created", Today), ("description", "to pit"), ("data", Rows("SN-O1")))).GetProperty("id").GetString();
        Assert.True(Has(await List($"/Process/getProcessOutbound?strDateStart={Today}&strDateEnd={Today}"), "outbound_id", outNo));
        // The same outbound number must show in both the general and the store list.
        Assert.True(Has(await List($"/Process/getProcessOutboundStore?strDateStart={Today}&strDateEnd={Today}"), "outbound_id", outNo));
        Assert.True(Has(await List("/Process/getProcessOutboundDetail?outbound_id=" + outNo), "serial_number", "SN-O1"));
        Assert.True(Has(await List("/Master/getTireOutbound?request_term=SN-O1&location_id=0"), "serial_number", "SN-O1"));

        // Inbound posts use the token of the InboundInCheckPoint page.
        token = await site.OpenPage("/Process/InboundInCheckPoint");
        var inNo = (await Post("setProcessInbound", ("location_id", "LOC-I"), ("date_created", Today), ("description", "back"), ("data", Rows("SN-O1")))).GetProperty("id").GetString();
        Assert.True(Has(await List($"/Process/getProcessInbound?strDateStart={Today}&strDateEnd={Today}"), "inbound_id", inNo));
        Assert.True(Has(await List("/Process/getProcessInboundDetail?inbound_id=" + inNo), "serial_number", "SN-O1"));
        // These pages are only opened, and each one must load.
        foreach (var page in new[] { "OutboundInCheckPoint", "OutboundInStore", "OutboundAtConsignment", "Inbound" })
            await site.OpenPage("/Process/" + page);
    }

    [Fact]
    public async Task Tyres_are_counted_at_a_location()
    {
        await Open("TyreStockLocation");
        await Post("setProcessTyreLocation", ("location_id", "LOC-S"), ("date_created", Today), ("data", Rows("SN-S1", "SN-S2")));
        // The two rows for LOC-S match the two serials sent.
        Assert.Equal(2, (await List("/Master/getTireByLocation?location_id=LOC-S")).Count);
        await site.OpenPage("/Process/popUpInputTyre");
        await site.OpenPage("/Process/popUpInputManualTyre");
    }

    [Fact]
    public async Task Tyres_are_put_on_a_unit()
    {
        await Open("TyreForUnit");
        await Post("setUtilityTireForVehicle", ("vehicle_id", "VH-U1"), ("vehicle_name", "DT 9"), ("vehicle_type_id", "VT01"), ("date_created", Today),
            ("axis_type", "AX1"), ("rfid", "E1"), ("brand_vhc_id", "BV1"), ("data", "[{\"axis_no\":\"1\",\"serial_number\":\"SN-U1\"},{\"axis_no\":\"2\",\"serial_number\":\"SN-U2\"}]"));
        // Each data entry pairs an axle number with a serial. Two entries give two tyres on VH-U1,
        // and axis_id=2 finds SN-U2.
        Assert.Equal(2, (await List("/Master/getTireByVehicle?vehicle_id=VH-U1")).Count);
        Assert.True(Has(await List("/Master/getMasterTireByAxisVhc?vehicle_id=VH-U1&axis_id=2"), "serial_number", "SN-U2"));
        // The fleet form is sent with an empty data array, and only its success is checked.
        await Post("setUtilityTireForFleet", ("fleet_id", "FL1"), ("fleet_name", "F"), ("location_type_id", "LT01"), ("date_created", Today), ("km", "10"), ("hm", "2"),
            ("description", "d"), ("data", "[]"));
        await site.OpenPage("/Process/popUpInputTyreVhc");
        await site.OpenPage("/Process/popUpInputManualFleet");
    }

    /// <summary>
    /// Shared flow for the letter pages. It posts the page's own fields plus an empty letter_no,
    /// today's dates and one serial. It then finds the returned id in the dated list and in the
    /// detail route under detailKey, and finally opens the page's InCheckpoint variant.
    /// </summary>
    async Task Letter(string page, string set, string list, string detail, string detailKey, params (string, string)[] fields)
    {
        await Open(page);
        // Concat puts the common fields after the page's own. The ToDictionary in Post would throw
        // if a page field reused one of these names.
        var no = (await Post(set, fields.Concat(new[] { ("letter_no", ""), ("letter_date", Today), ("date_created", Today), ("data", Rows("SN-L1")) }).ToArray()))
            .GetProperty("id").GetString();
        Assert.True(Has(await List($"/Process/{list}?strDateStart={Today}&strDateEnd={Today}"), "letter_no", no));
        Assert.True(Has(await List($"/Process/{detail}?{detailKey}={no}"), "serial_number", "SN-L1"));
        await site.OpenPage("/Process/" + page + "InCheckpoint");
    }

    [Fact]
    public Task Lost_tyre_letters() => Letter("TyreLose", "setProcessLoose", "getLetterLoose", "getLetterLooseDetail", "letter_lose_no",
        ("shift_groud_merch", "A"), ("location_id", "LOC1"), ("vehicle_id", "VH1"), ("mechanic", "Adi"), ("description", "lost"), ("photo", ""));

    [Fact]
    public Task Found_tyre_letters() => Letter("TyreFound", "setProcessFound", "getLetterFound", "getLetterFoundDetail", "letter_found_no",
        ("shift_groud_merch", "A"), ("location_id", "LOC1"), ("finder", "Adi"), ("qty_found", "1"), ("description", "found"), ("photo", ""));

    [Fact]
    public async Task Service_and_maintenance_is_recorded()
    {
        await Open("ServiceAndMaintenance");
        // data_observation is sent as an empty array. The service list is then searched for the
        // old tyre, SN-M1, not for the new tyre SN-M2.
        await Post("setProcessMaintenance", ("inspect_setup_id", "IS01"), ("area_damage_id", "AD01"), ("date_created", Today), ("reason_id", "SR01"),
            ("data_observation", "[]"), ("vehicle_id", "VH1"), ("axis_id", "1"), ("location_id", "LOC1"), ("tire_id", "SN-M1"), ("new_tire_id", "SN-M2"),
            ("notes", "cut"), ("km", "100"), ("time_start", "08:00"), ("time_end", "09:00"));
        Assert.True(Has(await List("/Process/getProcessService"), "tire_id", "SN-M1"));
        await site.OpenPage("/Process/ServiceAndMaintenanceInCheckpoint");
    }

    [Fact]
    public async Task A_tyre_is_scrapped_then_disposed()
    {
        await Open("TireScrap");
        var scrap = (await Post("setProcessScrap", ("date_created", Today), ("tire_id", "SN-X1"), ("area_damage_id", "AD01"), ("description", "worn"), ("reason_id", "SR01")))
            .GetProperty("id").GetString();
        // The scrap number comes back as scrap_id in the list and is passed as scrap_no to the
        // detail route.
        Assert.True(Has(await List($"/Master/getMasterTireScrap?strDateStart={Today}&strDateEnd={Today}"), "scrap_id", scrap));
        Assert.True(Has(await List("/Master/getMasterTireScrapDetail?scrap_no=" + scrap), "tire_id", "SN-X1"));
        // An unknown scrap number gives Flag false in the reply.
        Assert.False((await site.GetJson("/Master/getMasterTireScrapDetail?scrap_no=NO-SUCH")).GetProperty("Flag").GetBoolean());

        token = await site.OpenPage("/Process/TireDispose");
        // Before any disposal is posted, the scrapped tyre already appears among the tyres for
        // disposal, carrying its scrap_id.
        Assert.True(Has(await List("/Master/getMasterTireForDispose?request_term=SN-X1"), "scrap_id", scrap));
        // Disposal takes its tyres as a JSON array of tire_id objects.
        var disposal = (await Post("setProcessDisposal", ("date_created", Today), ("description", "sold"), ("location_id", "LOC-D"), ("data", "[{\"tire_id\":\"SN-X1\"}]")))
            .GetProperty("id").GetString();
        Assert.True(Has(await List($"/Master/getMasterTireDisposal?strDateStart={Today}&strDateEnd={Today}"), "disposal_id", disposal));
        Assert.True(Has(await List("/Master/getMasterTireDisposalDetail?disposal_no=" + disposal), "tire_id", "SN-X1"));
        await site.OpenPage("/Process/PopUpScrapRow");
    }

    [Fact]
    public async Task Fleet_odometer_is_recorded()
    {
        await site.SignIn();
        // The odometer form is on a Master page but posts to the Process controller with that
        // page's token.
        token = await site.OpenPage("/Master/FleetOdometer");
        await Post("setFleetOdometer", ("fleet_id", "FL1"), ("date_created", Today), ("km", "120"), ("hm", "8"));
    }

    [Fact]
    public async Task A_system_script_runs_on_the_database()
    {
        await Open("SysSetting");
        // The script is free SQL sent in param. The count of roles with RoleId 1 comes back under
        // data and is read as the string 1.
        var reply = await Post("setExcecuteScript", ("param", "select count(*) as n from ZMASTER_ROLE where RoleId = '1'"));
        Assert.Equal("1", reply.GetProperty("data")[0].GetProperty("n").GetString());
        await site.OpenPage("/Master/SysSetting");
        await site.OpenPage("/Process/NCI");
    }

    [Fact]
    public async Task A_process_set_without_the_antiforgery_header_is_refused()
    {
        await Open("TireScrap");
        // With the token cleared, the scrap post must not answer OK, and SN-NOTOKEN must stay out
        // of the disposal list.
        token = null;
        var (status, _) = await site.PostForm("/Process/setProcessScrap", new() { ["tire_id"] = "SN-NOTOKEN", ["date_created"] = Today });
        Assert.NotEqual(HttpStatusCode.OK, status);
        Assert.Empty(await List("/Master/getMasterTireForDispose?request_term=SN-NOTOKEN"));
    }
}
