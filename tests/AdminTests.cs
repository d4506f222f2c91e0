/*
 * Drives the admin pages for menus, roles, menu rights and user roles, mostly signed in as the
 * administrator. It also renders a set of plain pages. Menu edits and deletes are posted with the
 * token returned by OpenPage. Role and right changes go through Post, which sends no token and
 * requires a 200 JSON reply. Test rows get random ids from NewId, so tests sharing the database do
 * not meet each other's rows. Results are read back through list endpoints or straight from the
 * tables with site.Sql.
 */
using System.Net;
using System.Text.Json;

namespace RFID_TMS.Tests;

public class AdminTests
{
    readonly Site site = new Site();

    /// <summary>
    /// Builds form fields from name/value pairs; a name given twice makes ToDictionary throw.
    /// </summary>
    static Dictionary<string, string> Form(params (string, string)[] fields) => fields.ToDictionary(f => f.Item1, f => f.Item2);

    /// <summary>
    /// Posts the fields without a token and fails the test with the path, status and body unless
    /// the reply is 200. It then returns the parsed JSON root.
    /// </summary>
    async Task<JsonElement> Post(string path, params (string, string)[] fields)
    {
        var (status, body) = await site.PostForm(path, Form(fields));
        Assert.True(status == HttpStatusCode.OK, path + ": " + status + " " + body);
        return JsonDocument.Parse(body).RootElement;
    }

    /// <summary>
    /// "T" plus eight upper-case hex digits, e.g. "T3F9A0C1B", which is short enough for the id
    /// columns used here.
    /// </summary>
    static string NewId() => "T" + Guid.NewGuid().ToString("N").Substring(0, 8).ToUpper();

    [Fact]
    public async Task Menus_are_listed_filtered_edited_and_soft_deleted()
    {
        await site.SignIn();
        // The token from the Menu page is kept for the later menu posts.
        var token = await site.OpenPage("/Admin/Menu");
        var id = NewId();
        // The menu is inserted straight into the table under parent '1', which the list shows as
        // "User Management".
        await site.Sql($"insert into ZMENU (Menu_ID, Parent, Menu_Name, Url, Status, Flag, is_web) values ('{id}', '1', 'Temp', 'Admin/Temp', 1, '1', 1)");

        var all = await site.GetJson("/Admin/ListMenu");
        Assert.Contains(all.EnumerateArray(), m => m.GetProperty("Menu_ID").GetString() == id && m.GetProperty("Parent_Name").GetString() == "User Management");
        // Filtering by parent 2 must give only rows whose parent is Master.
        var master = await site.GetJson("/Admin/ListMenuFilter?parent=2");
        Assert.All(master.EnumerateArray(), m => Assert.Equal("Master", m.GetProperty("Parent_Name").GetString()));
        Assert.Empty((await site.GetJson("/Admin/getListMenu?Menu_ID=1")).EnumerateArray());

        // Edit from the list, change the description, Save: the menu keeps its Status.
        var edit = await site.Edited("/Admin/Menu", "edit", all.EnumerateArray().First(m => m.GetProperty("Menu_ID").GetString() == id));
        // Only Description changes; the other fields stay as the list showed them, so Status must
        // come back as "True" after the update.
        edit["Description"] = "Edited";
        Assert.Equal(HttpStatusCode.OK, (await site.PostForm("/Admin/UpdateMenu", edit, token)).Status);
        var edited = (await site.GetJson("/Admin/getListMenu?Menu_ID=" + id))[0];
        Assert.Equal("Edited", edited.GetProperty("Description").GetString());
        Assert.Equal("True", edited.GetProperty("Status").GetString());
        // A role without the Menu menu changes nothing, nor does a GET.
        var op = new Site();
        await op.SignIn("operator", "Operator#123");
        edit["Description"] = "By operator";
        // The status of the operator's post is not checked; only its effect is, below.
        await op.PostForm("/Admin/UpdateMenu", edit, await op.OpenPage("/Admin/Menu"));
        // DeleteMenu refuses a GET.
        Assert.NotEqual(HttpStatusCode.OK, (await site.Get("/Admin/DeleteMenu?Menu_ID=" + id)).Status);
        // The description is still "Edited", so neither the operator's post nor the GET changed
        // the row.
        Assert.Equal("Edited", (await site.GetJson("/Admin/getListMenu?Menu_ID=" + id))[0].GetProperty("Description").GetString());

        // Deleting is soft: the row stays, with Status false and Delete_flag true.
        Assert.Equal(HttpStatusCode.OK, (await site.PostForm("/Admin/DeleteMenu", Form(("Menu_ID", id)), token)).Status);
        // The query tool neutralises the word DELETE, so the flag is read through select *.
        var row = (await site.Sql($"select * from ZMENU where Menu_ID = '{id}'")).GetProperty("result")[0];
        Assert.False(row.GetProperty("Status").GetBoolean());
        Assert.True(row.GetProperty("Delete_flag").GetBoolean());
    }

    [Fact]
    public async Task Roles_are_added_renamed_and_deleted()
    {
        await site.SignIn();
        await site.OpenPage("/Admin/Role");
        var saved = await Post("/Admin/Save_Role", ("Role_Description", "Checker"));
        Assert.True(saved.GetProperty("message").GetBoolean());
        // The server makes the new role's id and returns it under response.RoleId.
        var id = saved.GetProperty("response").GetProperty("RoleId").GetString();

        await Post("/Admin/Edit_Role", ("RoleId", id), ("Role_Description", "Checker 2"));
        Assert.Equal("Checker 2", (await site.GetJson("/Admin/ListRole?id=" + id))[0].GetProperty("Role_Description").GetString());

        Assert.True((await Post("/Admin/Delete_Role", ("RoleId", id))).GetProperty("message").GetBoolean());
        // After Delete_Role the role no longer appears in ListRole.
        Assert.Empty((await site.GetJson("/Admin/ListRole?id=" + id)).EnumerateArray());
    }

    [Fact]
    public async Task Menu_rights_are_granted_once_and_revoked()
    {
        await site.SignIn();
        await site.OpenPage("/Admin/MenuRole");
        var role = NewId();
        var grant = new[] { ("RoleId", role), ("Menu_ID", "201"), ("View", "true") };
        Assert.Equal("Save Succesfully", (await Post("/Admin/Save_MenuRole", grant)).GetProperty("keterangan").GetString());
        // The second identical grant is refused with a message, and the first row stays.
        Assert.Equal("Save Failed: Menu already Exist", (await Post("/Admin/Save_MenuRole", grant)).GetProperty("keterangan").GetString());
        // With the grant in place, menu 201 is no longer offered to the role; after the revoke
        // below it is offered again.
        var free = (await site.GetJson($"/api/AdminApi/getMenu/0/{role}/2")).GetProperty("Data");
        Assert.DoesNotContain(free.EnumerateArray(), m => m.GetProperty("Menu_ID").GetString() == "201");

        Assert.True((await Post("/Admin/Delete_MenuRole", ("RoleId", role), ("Menu_ID", "201"))).GetProperty("message").GetBoolean());
        free = (await site.GetJson($"/api/AdminApi/getMenu/0/{role}/2")).GetProperty("Data");
        Assert.Contains(free.EnumerateArray(), m => m.GetProperty("Menu_ID").GetString() == "201");
    }

    [Fact]
    public async Task A_granted_menu_opens_for_the_roles_users()
    {
        // The operator's role lacks Role; granting it opens the page for the operator.
        await site.SignIn();
        // Role 2 is the operator's role, and menu 101 is the Role page; no OpenPage is needed
        // because Post sends no token.
        await Post("/Admin/Save_MenuRole", ("RoleId", "2"), ("Menu_ID", "101"), ("View", "true"));
        var op = new Site();
        await op.SignIn("operator", "Operator#123");
        await op.OpenPage("/Admin/Role");
        // The grant is revoked at the end so the operator's role is back to its seeded menus.
        await Post("/Admin/Delete_MenuRole", ("RoleId", "2"), ("Menu_ID", "101"));
    }

    [Fact]
    public async Task User_roles_are_given_once_and_removed()
    {
        await site.SignIn();
        await site.OpenPage("/Admin/UserRole");
        Assert.Contains((await site.GetJson("/Admin/ListUser")).EnumerateArray(), u => u.GetProperty("Id").GetString() == Site.AdminId);
        Assert.Empty((await site.GetJson("/Admin/ComboRoleFilter")).EnumerateArray());

        // The administrator already holds role 2, so giving it again is refused.
        var already = await Post("/Admin/Save_UserRole", ("Id", Site.AdminId), ("RoleId", "2"));
        Assert.False(already.GetProperty("message").GetBoolean());
        Assert.Equal("Save Failed, User role already exist", already.GetProperty("keterangan").GetString());

        var id = NewId();
        // An id that names no user still gets the role, and removing it works.
        Assert.True((await Post("/Admin/Save_UserRole", ("Id", id), ("RoleId", "2"))).GetProperty("message").GetBoolean());
        Assert.True((await Post("/Admin/Delete_UserRole", ("Id", id), ("RoleId", "2"))).GetProperty("message").GetBoolean());
        var gone = await Post("/Admin/Delete_UserRole", ("Id", id), ("RoleId", "2"));
        // A second removal of the same pair finds no row.
        Assert.Equal("Data not found", gone.GetProperty("keterangan").GetString());
    }

    /// <summary>
    /// Each text is a regular expression for Assert.Matches, so brackets are escaped and a "."
    /// matches any character.
    /// </summary>
    [Theory]
    // The user pages show the last row of getDataUsers: some user's e-mail and details.
    [InlineData("/Admin/Index", "User management")]
    [InlineData("/Admin/ExpiredAccount", "Expired Account")]
    [InlineData("/Home/About", "Your application description page.")]
    [InlineData("/Home/Contact", "Your contact page.")]
    [InlineData("/Core/Index", "Core")]
    [InlineData("/User/Index", "/User/GetDataUser")]
    [InlineData("/UserLog/Index", @"\(\S+\) · ")]
    [InlineData("/Query/Index", @"\(\S+\) · ")]
    [InlineData("/Admin/getUserID", Site.AdminId)]
    public async Task Plain_pages_render_their_values(string path, string text)
    {
        // Signing in first is needed because these pages redirect visitors who are not signed in.
        await site.SignIn();
        var (status, body) = await site.Get(path);
        Assert.Equal(HttpStatusCode.OK, status);
        Assert.Matches(text, body);
    }
}
