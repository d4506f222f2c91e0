/*
 * Tests the user administration actions. A temporary user is inserted through the query tool
 * (Site.Sql, which uses a shared client signed in as admin). The test then finds the user in
 * GetDataUser, updates it through SaveData and removes it through DeleteData, each body wrapped as
 * payload.value. FindUser scans the full list by Id.
 */
namespace RFID_TMS.Tests;

public class UserTests
{
    readonly Site site = new Site();

    async Task<System.Text.Json.JsonElement> FindUser(string id)
    {
        var list = await site.GetJson("/User/GetDataUser");
        // When no user has the id, FirstOrDefault returns a default JsonElement whose kind is
        // Undefined, and the delete check depends on that.
        return list.GetProperty("data").EnumerateArray().FirstOrDefault(u => u.GetProperty("Id").GetString() == id);
    }

    [Fact]
    public async Task Users_are_listed_edited_and_deleted()
    {
        // The query tool lets INSERT through, so a throw-away user is made with it.
        var id = "TMP" + Guid.NewGuid().ToString("N").Substring(0, 10).ToUpper();
        await site.Sql($"insert into AspNetUsers (Id, UserName, Email, CreateDate) values ('{id}', 'temp', 'temp', '2025-02-03')");
        var list = await site.GetJson("/User/GetDataUser");
        // recordsTotal must equal the number of rows returned, so the list comes back in one
        // piece.
        Assert.Equal(list.GetProperty("data").GetArrayLength(), list.GetProperty("recordsTotal").GetInt32());
        Assert.Equal("2025-02-03", (await FindUser(id)).GetProperty("CreateDate").GetString());
        Assert.All(list.GetProperty("data").EnumerateArray(), u => Assert.False(u.TryGetProperty("PasswordHash", out _) || u.TryGetProperty("SecurityStamp", out _)));

        var saved = await site.PostJson("/User/SaveData", new { payload = new { value = new { Id = id, Email = "temp@x.test", PhoneNumber = "0812" } } });
        Assert.True(saved.GetProperty("success").GetBoolean());
        var user = await FindUser(id);
        Assert.Equal("temp@x.test", user.GetProperty("Email").GetString());
        Assert.Equal("0812", user.GetProperty("PhoneNumber").GetString());

        var deleted = await site.PostJson("/User/DeleteData", new { payload = new { value = new { Id = id } } });
        Assert.True(deleted.GetProperty("success").GetBoolean());
        Assert.Equal(System.Text.Json.JsonValueKind.Undefined, (await FindUser(id)).ValueKind);
    }

    [Fact]
    public async Task Deleting_an_unknown_user_fails()
    {
        var deleted = await site.PostJson("/User/DeleteData", new { payload = new { value = new { Id = "no-such-user" } } });
        // An unknown id answers 200 with success false.
        Assert.False(deleted.GetProperty("success").GetBoolean());
    }
}
