/*
 * Drives the Master controller end to end. Each test signs in, opens a page to get its token,
 * posts form fields with that token and reads lists back as JSON rows. Many tests create a record
 * under made-up ids, find it in a list, delete it and confirm it is gone. Others check that query
 * parameters filter lists, that posts without the token are refused, that photos upload and can be
 * read back, and that several pages open. Lists and reply checks go through the shared Site
 * helper.
 */
using System.Net;
using System.Text.Json;
using System.Text.RegularExpressions;

namespace RFID_TMS.Tests;

public class MasterTests
{
    /// <summary>
    /// xUnit builds a new class instance for every test, so each test gets its own Site, sign-in
    /// and token.
    /// </summary>
    readonly Site site = new Site();
    /// <summary>
    /// Holds the value returned by the last OpenPage, which Post sends with every form. Tests that
    /// move on to another page's forms reopen that page and store the new value here. Setting it to
    /// null makes later posts go without it.
    /// </summary>
    string token;

    /// <summary>
    /// Signs in first, then opens /Master/{page} and keeps what OpenPage returns as the token for
    /// the following posts.
    /// </summary>
    async Task Open(string page)
    {
        await site.SignIn();
        token = await site.OpenPage("/Master/" + page);
    }

    /// <summary>
    /// Turns the field pairs into a dictionary, so a repeated field name throws ArgumentException
    /// from ToDictionary. Any reply other than OK fails the test with the action, status and body
    /// in the message. Otherwise the body is parsed as JSON and its root returned, so a false
    /// success still reaches the caller.
    /// </summary>
    async Task<JsonElement> Post(string action, params (string, string)[] fields)
    {
        var (status, body) = await site.PostForm("/Master/" + action, fields.ToDictionary(f => f.Item1, f => f.Item2), token);
        Assert.True(status == HttpStatusCode.OK, action + ": " + status + " " + body);
        return JsonDocument.Parse(body).RootElement;
    }

    /// <summary>
    /// Every list path sits under /Master/, and filters are written into the action itself, as in
    /// getListTire?brand_id=BT-A.
    /// </summary>
    Task<List<JsonElement>> List(string action) => site.Rows("/Master/" + action);

    /// <summary>
    /// Delegates to Site.Has, so both test classes match rows by field and value the same way.
    /// </summary>
    static bool Has(List<JsonElement> rows, string field, string value) => Site.Has(rows, field, value);

    /// <summary>A page's job: save a record with its set action, find it in its list, delete it, see it gone.</summary>
    async Task SaveListDelete(string page, string set, (string, string)[] fields, string list, string delete, params (string, string)[] key)
    {
        await Open(page);
        // Only the success property is read here; Post has already failed the test on a status
        // other than OK.
        Assert.True((await Post(set, fields)).GetProperty("success").GetBoolean());
        // Only the first key pair is searched for in the list, while the delete posts every pair
        // in key, which is two for departments.
        Assert.True(Has(await List(list), key[0].Item1, key[0].Item2));
        Assert.True((await Post(delete, key)).GetProperty("success").GetBoolean());
        Assert.False(Has(await List(list), key[0].Item1, key[0].Item2));
    }

    /// <summary>
    /// The form fields location and area come back in the list as location_name and area_name, as
    /// the edit test below reads them.
    /// </summary>
    [Fact]
    public Task Locations() => SaveListDelete("Location", "SetMasterLocation",
        new[] { ("location_id", "LOC-T1"), ("location", "Pit A"), ("location_type_id", "LT01"), ("area", "North") },
        "getListLocation", "DelLocation", ("location_id", "LOC-T1"));

    [Fact]
    public async Task A_location_edited_keeps_what_the_form_did_not_change()
    {
        await Open("Location");
        await Post("SetMasterLocation", ("location_id", "LOC-T2"), ("location", "Pit B"), ("location_type_id", "LT01"), ("area", "South"));
        // Edited is given the page, the edit form's name and the LOC-T2 row, and returns the field
        // values by name. Only location_type_id is changed before the whole set is posted back.
        var edit = await site.Edited("/Master/Location", "edit", (await List("getListLocation")).First(r => r.GetProperty("location_id").GetString() == "LOC-T2"));
        edit["location_type_id"] = "LT02";
        await Post("SetMasterLocation", edit.Select(f => (f.Key, f.Value)).ToArray());
        var row = (await List("getListLocation")).First(r => r.GetProperty("location_id").GetString() == "LOC-T2");
        // Pit B and South were not changed before the second post, so finding them next to LT02
        // shows that the edit kept the other fields.
        Assert.Equal(("Pit B", "South", "LT02"), (row.GetProperty("location_name").GetString(), row.GetProperty("area_name").GetString(), row.GetProperty("location_type_id").GetString()));
    }

    [Fact]
    public Task Tyre_brands() => SaveListDelete("TireBrand", "setMasterTireBrand",
        new[] { ("brand_tire_id", "BT-T1"), ("brand_tire_name", "Roadmax") }, "getListBrandTire", "DelBrandTire", ("brand_tire_id", "BT-T1"));

    [Fact]
    public Task Vehicle_brands() => SaveListDelete("VehicleBrand", "setMasterVehicleBrand",
        new[] { ("brand_vhc_id", "BV-T1"), ("brand_vhc_name", "Hauler") }, "getListBrandVehicle", "DelBrandVehicle", ("brand_vhc_id", "BV-T1"));

    [Fact]
    public Task Suppliers() => SaveListDelete("Supplier", "setMasterSupplier",
        new[] { ("supplier_id", "SP-T1"), ("supplier_name", "Acme") }, "getListSupplier", "DelSupplier", ("supplier_id", "SP-T1"));

    [Fact]
    public Task Vehicles() => SaveListDelete("Vehicle", "SetMasterVehicle",
        new[] { ("vehicle_id", "VH-T1"), ("vehicle_name", "DT 101"), ("brand_vhc_id", "BV1"), ("axis_type", "AX1"), ("vehicle_type_id", "VT01"), ("vehicle_img", "") },
        "getListVehicle", "DelVehicle", ("vehicle_id", "VH-T1"));

    [Fact]
    public Task Reasons() => SaveListDelete("Reason", "setMasterReason",
        new[] { ("reason_id", "RS-T1"), ("reason_name", "Worn") }, "getMasterReason", "DelReason", ("reason_id", "RS-T1"));

    [Fact]
    public Task Employees() => SaveListDelete("Employees", "SetEmployee",
        new[] { ("emp_id", "EM-T1"), ("emp_name", "Budi"), ("emp_address", "Jl. 1"), ("emp_pos_code", "P1"), ("emp_phone", "0812"), ("department_id", "D1"), ("emp_email", "b@x.test"), ("emp_is_active", "1") },
        "getEmployees", "DeleteEmployee", ("emp_id", "EM-T1"));

    [Fact]
    public Task Positions() => SaveListDelete("Position", "SetPosition",
        new[] { ("position_id", "PS-T1"), ("position_name", "Mechanic"), ("date_created", "2025-01-02") }, "getPositions", "DeletePosition", ("position_id", "PS-T1"));

    /// <summary>
    /// The delete key carries department_name as well as department_id; only department_id is
    /// looked up in the list.
    /// </summary>
    [Fact]
    public Task Departments() => SaveListDelete("Department", "SetDepartment",
        new[] { ("department_id", "DP-T1"), ("department_name", "Tyre Shop") }, "getDepartment", "DeleteDepartment", ("department_id", "DP-T1"), ("department_name", "Tyre Shop"));

    [Fact]
    public Task Tyre_types() => SaveListDelete("TyreType", "SetTyreType",
        new[] { ("tire_type_id", "TT-T1"), ("tire_type_name", "Radial") }, "getTyreType", "DeleteTyreType", ("tire_type_id", "TT-T1"));

    [Fact]
    public Task Tyre_statuses() => SaveListDelete("TyreStatus", "SetTyreStatus",
        new[] { ("status_id", "TS-T1"), ("status_name", "Spare"), ("status_desc", "Kept in store") }, "getTyreStatus", "DeleteTyreStatus", ("status_id", "TS-T1"));

    [Fact]
    public async Task Tyres_are_listed_by_brand()
    {
        await Open("Tire");
        await Post("SetTire", ("tire_code", "TC-T1"), ("tire_name", "Roadmax 27"), ("brand_tire_id", "BT-A"), ("supplier_id", "SP1"), ("tire_type_id", "TT1"),
            ("unique_code", "U1"), ("size", "27.00R49"), ("pattern", "E4"), ("otd", "95"), ("lr_single", "1"), ("lr_double", "2"), ("sp_single", "3"), ("sp_double", "4"), ("play_rating", "5"), ("price", "1000"));
        // The same tyre is found under brand BT-A and absent under BT-B, so getListTire filters on
        // brand_id.
        Assert.True(Has(await List("getListTire?brand_id=BT-A"), "tire_code", "TC-T1"));
        Assert.False(Has(await List("getListTire?brand_id=BT-B"), "tire_code", "TC-T1"));
        // A delete without the page's antiforgery header is refused and deletes nothing.
        Assert.NotEqual(HttpStatusCode.OK, (await site.PostForm("/Master/DeleteTire", new() { ["tire_code"] = "TC-T1" })).Status);
        // The tyre is still listed, so the refused delete removed nothing before the accepted one
        // below.
        Assert.True(Has(await List("getListTire?brand_id=BT-A"), "tire_code", "TC-T1"));
        Assert.True((await Post("DeleteTire", ("tire_code", "TC-T1"))).GetProperty("success").GetBoolean());
        // After the delete, the list is requested with brand_id=0 instead of BT-A, and the tyre
        // must not appear in it.
        Assert.False(Has(await List("getListTire?brand_id=0"), "tire_code", "TC-T1"));
    }

    [Fact]
    public async Task Axle_types_and_axles()
    {
        await Open("Axle");
        // The axle type is created with an empty data array and is_update false; axles are then
        // added one post at a time.
        await Post("setMasterAxisType", ("axis_type", "AX-T1"), ("axis_type_name", "2 axle"), ("data", "[]"), ("is_update", "false"));
        Assert.True(Has(await List("getListAxle"), "axis_type", "AX-T1"));
        await Post("setMasterAxis", ("axis_type", "AX-T1"), ("number_of_tire", "4"), ("axis_no", "2"));
        // getMasterDetailAxis takes the type as axis_id and must show the axle numbered 2.
        Assert.True(Has(await List("getMasterDetailAxis?axis_id=AX-T1"), "axis_no", "2"));
        // A second axle under AX-T2 makes the vehicle query below meaningful: every row it returns
        // for VH-AX has to carry the vehicle's own AX-T1.
        await Post("setMasterAxis", ("axis_type", "AX-T2"), ("number_of_tire", "2"), ("axis_no", "1"));
        await Post("SetMasterVehicle", ("vehicle_id", "VH-AX"), ("vehicle_name", "T"), ("axis_type", "AX-T1"), ("vehicle_type_id", "VT01"));
        Assert.All(await List("getMasterAxisByVehicle?vehicle_id=VH-AX"), a => Assert.Equal("AX-T1", a.GetProperty("axis_type").GetString()));
        Assert.True((await Post("DelAxisType", ("axis_type", "AX-T1"))).GetProperty("success").GetBoolean());
        // Deletion is confirmed through getListAxleType, while creation was confirmed through
        // getListAxle.
        Assert.False(Has(await List("getListAxleType"), "axis_type", "AX-T1"));
    }

    [Fact]
    public async Task Fleets_hold_vehicles()
    {
        await Open("Fleet");
        // data is a JSON array of vehicle ids sent as one string field. Its two entries are the
        // count of 2 checked next.
        await Post("setMasterFleet", ("fleet_id", "FL-T1"), ("fleet_name", "Fleet 1"), ("location_type_id", "LT01"), ("description", "d"),
            ("data", "[{\"vehicle_id\":\"V1\"},{\"vehicle_id\":\"V2\"}]"));
        Assert.True(Has(await List("getListFleet"), "fleet_id", "FL-T1"));
        Assert.Equal(2, (await List("getVehicleOnFleet?fleet_id=FL-T1")).Count);
        // Removing V1 takes the fleet and vehicle ids. The fleet itself stays until DelFleet.
        Assert.True((await Post("DelVehicleOnFleet", ("fleet_id", "FL-T1"), ("vehicle_id", "V1"))).GetProperty("success").GetBoolean());
        Assert.False(Has(await List("getVehicleOnFleet?fleet_id=FL-T1"), "vehicle_id", "V1"));
        Assert.True((await Post("DelFleet", ("fleet_id", "FL-T1"))).GetProperty("success").GetBoolean());
        // Two vehicles of different types are created so that the trailer list can be shown to
        // hold only VT03 rows, since VH-DT is VT01.
        await Post("SetMasterVehicle", ("vehicle_id", "VH-TR"), ("vehicle_name", "Trailer 1"), ("vehicle_type_id", "VT03"));
        await Post("SetMasterVehicle", ("vehicle_id", "VH-DT"), ("vehicle_name", "Dump 1"), ("vehicle_type_id", "VT01"));
        var trailers = await List("getMasterAvailableTrailer");
        Assert.True(Has(trailers, "vehicle_id", "VH-TR"));
        Assert.All(trailers, v => Assert.Equal("VT03", v.GetProperty("vehicle_type_id").GetString()));
        Assert.False(Has(await List("getListFleet"), "fleet_id", "FL-T1"));
    }

    [Fact]
    public async Task Area_damage_comes_per_inspection_setup()
    {
        await Open("AreaDamage");
        var rows = await List("getMasterAreaDamage?inspect_setup_id=IS01");
        // Nothing is created here, so the test relies on two IS01 rows already being present in
        // the backend data.
        Assert.Equal(2, rows.Count);
        Assert.All(rows, r => Assert.Equal("IS01", r.GetProperty("inspect_setup_id").GetString()));
    }

    [Fact]
    public async Task Groups_and_their_members()
    {
        await Open("Group");
        await Post("SetGroup", ("group_id", "GR-T1"), ("group_name", "Crew A"), ("location_id", "LOC1"));
        Assert.True(Has(await List("getGroupsFilterLocation?location_id=LOC1"), "group_id", "GR-T1"));
        // Member forms are posted from the GroupEmployee page, so it is opened and its token
        // replaces the one from Group.
        token = await site.OpenPage("/Master/GroupEmployee");
        await Post("SetGroupEmployee", ("group_id", "GR-T1"), ("dataEmp", "[{\"emp_id\":\"E1\"},{\"emp_id\":\"E2\"}]"), ("date_created", "2025-01-02"));
        Assert.Equal(2, (await List("getGroupEmployeeDetail?group_id=GR-T1")).Count);
        // Adding takes dataEmp as a JSON array, but removing takes one bare emp_id in dataEmp with
        // flag 1. After removing E1, a single row, E2, is left.
        await Post("DeleteGroupEmployee", ("group_id", "GR-T1"), ("dataEmp", "E1"), ("date_created", "2025-01-02"), ("flag", "1"));
        Assert.Equal("E2", Assert.Single(await List("getGroupEmployeeDetail?group_id=GR-T1")).GetProperty("emp_id").GetString());
        Assert.True((await Post("DeleteGroups", ("group_id", "GR-T1"), ("group_name", "Crew A"))).GetProperty("success").GetBoolean());
    }

    [Fact]
    public async Task Schedules_and_their_employees()
    {
        await Open("Schedule");
        // The same slot fields are posted to save and to delete, and checkSchedule queries the
        // same values, so one array keeps the three in step.
        var slot = new[] { ("year", "2025"), ("month", "1"), ("date", "2"), ("group_id", "GR1"), ("location_id", "LOC1"), ("shift_id", "SH1"), ("date_created", "2025-01-02") };
        await Post("SetSchedule", slot);
        Assert.Single(await List("checkSchedule?year=2025&month=1&date=2&location_id=LOC1&shift_id=SH1&group_id=GR1"));
        Assert.True((await Post("DeleteSchedule", slot)).GetProperty("success").GetBoolean());
        Assert.Empty(await List("checkSchedule?year=2025&month=1&date=2&location_id=LOC1&shift_id=SH1&group_id=GR1"));

        token = await site.OpenPage("/Master/ScheduleEmployee");
        // Each dataSE row holds a schedule, position and employee id; the delete repeats those
        // three as separate fields.
        await Post("SetScheduleEmpoyee", ("date_created", "2025-01-02"), ("dataSE", "[{\"tsch_id\":\"TS9\",\"position_id\":\"P1\",\"emp_id\":\"E9\"}]"));
        Assert.True(Has(await List("getScheduleEmployee"), "emp_id", "E9"));
        await Post("DeleteScheduleEmployee", ("tsch_id", "TS9"), ("position_id", "P1"), ("emp_id", "E9"), ("date_created", "2025-01-02"));
        Assert.False(Has(await List("getScheduleEmployee"), "emp_id", "E9"));
    }

    [Fact]
    public async Task App_users_are_linked_to_employees()
    {
        await Open("UserEmployee");
        // ADM001 has to exist already, since the link below uses it as the userid.
        Assert.True(Has(await List("getListUserApp"), "userid", "ADM001"));
        await Post("SetUserEmployee", ("date_created", "2025-01-02"), ("dataUE", "[{\"emp_id\":\"E5\",\"userid\":\"ADM001\"}]"));
        Assert.True(Has(await List("getListUserEmployee"), "emp_id", "E5"));
        await Post("DeleteUserEmployee", ("emp_id", "E5"), ("userid", "ADM001"), ("date_created", "2025-01-02"));
        Assert.False(Has(await List("getListUserEmployee"), "emp_id", "E5"));
    }

    [Fact]
    public async Task Service_length_is_counted_from_the_start_date()
    {
        await site.SignIn();
        // Going back 2 years, then 2 months, then 5 days from today, the reply is expected to name
        // those same three counts, 2, 2 and 5. The date is sent as yyyy-MM-dd.
        var start = DateTime.Today.AddYears(-2).AddMonths(-2).AddDays(-5);
        var ok = await site.GetJson("/Master/getMasakerja?tgl_masuk=" + start.ToString("yyyy-MM-dd"));
        Assert.Equal("2 Tahun 2 Bulan 5 Hari", ok.GetProperty("masakerja").GetString());
        // A value that is not a date gives result false instead of a masakerja text.
        var bad = await site.GetJson("/Master/getMasakerja?tgl_masuk=nodate");
        Assert.False(bad.GetProperty("result").GetBoolean());
    }

    [Fact]
    public async Task User_activity_is_logged_and_listed_by_date()
    {
        await site.SignIn();
        var today = DateTime.Today.ToString("yyyy-MM-dd");
        // Counts today's log rows whose activity matches exactly. A row without an activity counts
        // as an empty string, so it never matches the activity searched for.
        async Task<int> Logged(string activity) => (await List($"getListUserLog?StartDate={today}&EndDate={today}"))
            .Count(r => (r.TryGetProperty("activity", out var a) ? a.ToString() : "") == activity);
        // Opening the log pages records nothing: site.js loads no setUserLog table.
        var (_, page) = await site.Get("/Process/UserLog");
        Assert.DoesNotContain("data-source=\"/Master/setUserLog", page + (await site.Get("/UserLog/Index")).Body);
        // The page's activity form: a GET of its action with the activity field.
        var action = Regex.Match(page, "<form method=\"get\" action=\"([^\"]+)\">\\s*<label>activity <input name=\"activity\"").Groups[1].Value;
        // The space in the activity is sent escaped as %20, and the reply's Flag must be true.
        Assert.True((await site.GetJson(action + "?activity=Opened%20tyres")).GetProperty("Flag").GetBoolean());
        // Exactly one matching row shows that the GET logged once and that opening the two pages
        // above logged nothing.
        Assert.Equal(1, await Logged("Opened tyres"));
        // A date range in the past leaves today's row out, showing that StartDate and EndDate
        // filter the log.
        Assert.False(Has(await List("getListUserLog?StartDate=2001-01-01&EndDate=2001-12-31"), "activity", "Opened tyres"));
    }

    [Fact]
    public async Task A_set_without_the_antiforgery_header_is_refused()
    {
        await Open("Supplier");
        // With the token cleared, PostForm is called without it, so the set must not answer OK and
        // SP-X must stay out of the list.
        token = null;
        var (status, _) = await site.PostForm("/Master/setMasterSupplier", new() { ["supplier_id"] = "SP-X", ["supplier_name"] = "x" });
        Assert.NotEqual(HttpStatusCode.OK, status);
        Assert.False(Has(await List("getListSupplier"), "supplier_id", "SP-X"));
    }

    [Fact]
    public async Task Deleting_what_is_not_there_returns_the_backends_message()
    {
        await Open("Reason");
        // Post asserts only the OK status, so the reply with success false and the backend's
        // message comes back here to be checked.
        var reply = await Post("DelReason", ("reason_id", "NO-SUCH"));
        Assert.False(reply.GetProperty("success").GetBoolean());
        Assert.Equal("Data not found", reply.GetProperty("message").GetString());
    }

    [Fact]
    public async Task A_search_term_with_a_slash_stays_one_path_value()
    {
        await Open("Tire");
        // Sent unescaped, "a/b" would reach another backend route (404) and give Flag false.
        Assert.Empty(await List("getLookUpEPC?tire_id=a/b&request_term=x"));
    }

    /// <summary>
    /// Builds a multipart body with the bytes as the file part named photo.jpg, plus an id part
    /// only when one is given. The api upload below stores the file under that part name.
    /// </summary>
    static MultipartFormDataContent Photo(byte[] bytes, string id = null)
    {
        var form = new MultipartFormDataContent { { new ByteArrayContent(bytes), "file", "photo.jpg" } };
        if (id != null) form.Add(new StringContent(id), "id");
        return form;
    }

    [Fact]
    public async Task A_vehicle_photo_is_saved_under_the_vehicle_id()
    {
        await Open("AddVehicle");
        // A fresh Guid's 16 bytes make the content unique to this run, so the read-back below
        // cannot match a file left by an earlier run.
        var bytes = Guid.NewGuid().ToByteArray();
        var r = await site.Http.PostAsync("/Master/SaveImage", Photo(bytes, "VH-PHOTO"));
        Assert.Equal("success", await r.Content.ReadAsStringAsync());
        // The saved file is read from /img/vehicle/ under the posted id plus .jpg, and it must
        // equal the sent bytes.
        Assert.Equal(bytes, await site.Http.GetByteArrayAsync("/img/vehicle/VH-PHOTO.jpg"));
        // A form with an id but no file part gets the plain text reply Image not selected.
        Assert.Equal("Image not selected", await (await site.Http.PostAsync("/Master/SaveImage", new MultipartFormDataContent { { new StringContent("x"), "id" } })).Content.ReadAsStringAsync());
    }

    [Fact]
    public async Task An_employee_photo_is_uploaded_through_the_api()
    {
        await Open("Employees");
        var bytes = Guid.NewGuid().ToByteArray();
        // The page's photo form posts to its action, with the id typed in for {id}.
        var (_, page) = await site.Get("/Master/Employees");
        // The {id} placeholder in the form's action is replaced by the file name. The reply's
        // filename echoes that name, and the bytes are then read back from img-karyawan.
        var action = Regex.Match(page, "action=\"([^\"]*UploadImgKaryawan[^\"]*)\"").Groups[1].Value.Replace("{id}", "EM-PHOTO.jpg");
        var r = JsonDocument.Parse(await (await site.Http.PostAsync(action, Photo(bytes))).Content.ReadAsStringAsync()).RootElement;
        Assert.Equal("EM-PHOTO.jpg", r.GetProperty("filename").GetString());
        Assert.Equal(bytes, await site.Http.GetByteArrayAsync("/img/img-karyawan/EM-PHOTO.jpg"));
        // The api route takes the target folder as its last segment and keeps the part's own file
        // name, photo.jpg.
        var up = JsonDocument.Parse(await (await site.Http.PostAsync("/api/Master/UploadFileImg/docs", Photo(bytes))).Content.ReadAsStringAsync()).RootElement;
        Assert.True(up.GetProperty("success").GetBoolean());
        Assert.Equal(bytes, await site.Http.GetByteArrayAsync("/img/docs/photo.jpg"));
        // A page or script file is refused, and so is a post with no file.
        var page_ = JsonDocument.Parse(await (await site.Http.PostAsync(action.Replace("EM-PHOTO.jpg", "EM-PAGE.aspx"), Photo(bytes))).Content.ReadAsStringAsync()).RootElement;
        // chk false for the .aspx name, and a 404 when fetching that file, show that it was not
        // written.
        Assert.False(page_.GetProperty("chk").GetBoolean());
        Assert.Equal(HttpStatusCode.NotFound, (await site.Http.GetAsync("/img/img-karyawan/EM-PAGE.aspx")).StatusCode);
        var none = JsonDocument.Parse(await (await site.Http.PostAsync(action, new MultipartFormDataContent { { new StringContent("x"), "x" } })).Content.ReadAsStringAsync()).RootElement;
        // A post with no file part also gets chk false.
        Assert.False(none.GetProperty("chk").GetBoolean());
        // A stranger may not upload.
        Assert.Equal(HttpStatusCode.Unauthorized, (await new Site().Http.PostAsync("/api/Master/UploadFileImg/docs", Photo(bytes))).StatusCode);
    }

    /// <summary>
    /// Each page name runs as its own case. A case passes when signing in and opening
    /// /Master/{page} complete without a failure.
    /// </summary>
    [Theory]
    [InlineData("FleetOdometer")]
    [InlineData("AddVehicle")]
    [InlineData("EmployeesTeam")]
    [InlineData("Teams")]
    [InlineData("TeamSchedule")]
    [InlineData("SysSetting")]
    public async Task Other_master_pages_open(string page) => await Open(page);
}
