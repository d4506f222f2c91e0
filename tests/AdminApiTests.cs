/*
 * Calls the site's AdminApi JSON endpoints for parent menus, the menus a role can still be given,
 * menu grants and user lookup. Each reply carries its rows in Data or a status field. Grant counts
 * are checked by reading ZMENU_ROLE directly through site.Sql, not only through the API.
 */
using System.Text.Json;

namespace RFID_TMS.Tests;

public class AdminApiTests
{
    readonly Site site = new Site();

    [Fact]
    public async Task Parent_menus_are_the_seeded_top_level_menus()
    {
        var data = (await site.GetJson("/api/AdminApi/getParentMenu/0")).GetProperty("Data");
        var names = data.EnumerateArray().Select(m => m.GetProperty("Menu_Name").GetString()).ToList();
        Assert.Equal(new[] { "User Management", "Master", "Process", "Report" }, names);
    }

    [Fact]
    public async Task SetMenu_grants_the_menus_not_yet_granted_once()
    {
        // A fresh role with no menus: every menu under "User Management" is offered.
        var role = "T" + Guid.NewGuid().ToString("N").Substring(0, 8);
        var offered = (await site.GetJson($"/api/AdminApi/getMenu/0/{role}/1")).GetProperty("Data");
        Assert.Equal(4, offered.GetArrayLength());

        var grant = JsonSerializer.Serialize(new[] { new { RoleId = role, Menu_ID = "101", View = true, Insert = true, Update = false, Delete = false } });
        // The same grant is posted twice and both calls report success, yet only one row is
        // stored.
        for (int i = 0; i < 2; i++)
            Assert.Equal("success", (await site.PostJson("/api/AdminApi", new { data = grant })).GetProperty("status").GetString());

        var left = (await site.GetJson($"/api/AdminApi/getMenu/0/{role}/1")).GetProperty("Data");
        Assert.DoesNotContain(left.EnumerateArray(), m => m.GetProperty("Menu_ID").GetString() == "101");
        var rows = (await site.Sql($"select Menu_ID from ZMENU_ROLE where RoleId = '{role}'")).GetProperty("result");
        // One row for menu 101, even after the second identical post.
        Assert.Equal(1, rows.GetArrayLength());

        // Grants sent at the same time are all stored.
        var replies = await Task.WhenAll(new[] { "102", "103", "104", "201", "202", "203" }.Select(menu => site.PostJson("/api/AdminApi",
            new { data = JsonSerializer.Serialize(new[] { new { RoleId = role, Menu_ID = menu, View = true, Insert = true, Update = false, Delete = false } }) })));
        Assert.All(replies, r => Assert.Equal("success", r.GetProperty("status").GetString()));
        // All six concurrent grants plus the earlier one give 7 rows, so no concurrent insert is
        // lost.
        Assert.Equal(7, (await site.Sql($"select Menu_ID from ZMENU_ROLE where RoleId = '{role}'")).GetProperty("result").GetArrayLength());
    }

    [Fact]
    public async Task GetUsers_finds_a_user_by_part_of_the_name()
    {
        // "dminis" is a fragment from inside "Administrator", so the lookup matches anywhere in
        // the name, not only at its start.
        var data = (await site.GetJson("/api/AdminApi/getUsers/dminis")).GetProperty("Data");
        var user = Assert.Single(data.EnumerateArray());
        // The label joins the display name and the e-mail with " - ".
        Assert.Equal("Administrator - admin@tms.local", user.GetProperty("label").GetString());
    }
}
