/*
 * Kills the backend process named in .run/backend.pid and checks that site actions which depend on
 * it answer with Flag false or a Message. The backend is then restarted with its own command line.
 * The site must already be signed in and the page token fetched before the kill. The finally block
 * starts the backend again even when an assertion fails, and writes the new pid back for later
 * runs.
 */
using System.Diagnostics;
using System.Net;
using System.Text.Json;

namespace RFID_TMS.Tests;

[CollectionDefinition("Backend down", DisableParallelization = true)]
public class BackendDownCollection { }

/// <summary>Stops the backend stand-in after the parallel tests, calls actions of every part, and starts it again.</summary>
[Collection("Backend down")]
public class BackendDownTests
{
    /// <summary>
    /// Four levels up from the test binaries, e.g. "/repo/tests/bin/Debug/netX/" gives
    /// "/repo/.run".
    /// </summary>
    static readonly string Run = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../.run"));

    [Fact]
    public async Task Without_the_backend_actions_answer_Flag_false()
    {
        var site = new Site();
        await site.SignIn();
        var token = await site.OpenPage("/Master/TyreType");
        var pidFile = Path.Combine(Run, "backend.pid");
        var pid = int.Parse(File.ReadAllText(pidFile).Trim());
        // The command line is read from /proc before the kill, because the entry goes away when
        // the process exits; its arguments are NUL-separated, with a trailing NUL.
        var command = File.ReadAllText($"/proc/{pid}/cmdline").TrimEnd('\0').Split('\0');
        var backend = Process.GetProcessById(pid);
        backend.Kill();
        // The wait ensures the calls below reach a backend that is already gone.
        backend.WaitForExit();
        try
        {
            foreach (var path in new[] { "/Master/getListAxleType", "/Master/getVehicleOnFleet?fleet_id=F1", "/Master/getMasterTireCustom?request_term=x",
                "/Master/getMasterTireWSBeforeScrap?request_term=x", "/Master/getMasterSAMReason?inspect_setup_id=x", "/Master/getScheduleEmployee",
                "/Master/getGroupsFilterLocation?location_id=x", "/Master/setUserLog?activity=x", "/Process/getProcessReceive?strDateStart=0&strDateEnd=0&supplier_id=0",
                "/Process/getProcessInbound?strDateStart=0&strDateEnd=0", "/Report/getTireRunning", "/Report/getQtyScrapTireBaseOnPartTyre",
                "/Report/getRepairPerformanceOprtArea?startDate=0&endDate=0", "/Report/getReportRFIDVehicleReg?StartDate=0&EndDate=0",
                "/Report/getRptChangeTyre?strDateStart=0&strDateEnd=0" })
                Assert.False((await site.GetJson(path)).GetProperty("Flag").GetBoolean(), path);
            // Posts that pass the backend's reply on answer with its message.
            foreach (var path in new[] { "/Master/DeleteTyreType", "/Process/setProcessLoose" })
            {
                // The same form is sent to both posts; the reply must still be 200 and carry the
                // backend's Message.
                var (status, body) = await site.PostForm(path, new() { ["tire_type_id"] = "x" }, token);
                Assert.True(status == HttpStatusCode.OK, path + ": " + body);
                Assert.True(JsonDocument.Parse(body).RootElement.TryGetProperty("Message", out _), path + ": " + body);
            }
        }
        finally
        {
            // The shell gets the saved command as $0 and its arguments and appends all output to
            // backend.log. Because exec replaces the shell, the pid from Process.Start is the
            // backend's own.
            var start = new ProcessStartInfo("/bin/sh") { ArgumentList = { "-c", "exec \"$0\" \"$@\" >>\"" + Path.Combine(Run, "backend.log") + "\" 2>&1" } };
            foreach (var a in command) start.ArgumentList.Add(a);
            File.WriteAllText(pidFile, Process.Start(start).Id.ToString());
        }
    }
}
