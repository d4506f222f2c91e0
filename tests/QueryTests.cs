/*
 * Sends SQL text through Site.Sql and checks the JSON reply. A select returns rows in result,
 * while a delete and a malformed statement give success false. A client that has not signed in is
 * redirected.
 */
using System.Net;

namespace RFID_TMS.Tests;

public class QueryTests
{
    readonly Site site = new Site();

    [Fact]
    public async Task A_select_returns_its_rows()
    {
        var answer = await site.Sql("select Menu_Name from ZMENU where Parent is null order by Menu_ID");
        Assert.True(answer.GetProperty("success").GetBoolean());
        Assert.Equal("User Management", answer.GetProperty("result")[0].GetProperty("Menu_Name").GetString());
        // The root menus, ordered by Menu_ID, are four rows, and the first is User Management.
        Assert.Equal(4, answer.GetProperty("result").GetArrayLength());
    }

    [Fact]
    public async Task Delete_is_neutralised_and_deletes_nothing()
    {
        var answer = await site.Sql("delete from ZMASTER_ROLE where RoleId = '2'");
        Assert.False(answer.GetProperty("success").GetBoolean());
        // Role 2 is still found afterwards, so the delete changed nothing.
        Assert.Equal(1, (await site.Sql("select RoleId from ZMASTER_ROLE where RoleId = '2'")).GetProperty("result").GetArrayLength());
    }

    [Fact]
    public async Task A_bad_statement_returns_the_server_message()
    {
        var answer = await site.Sql("selec nothing");
        Assert.False(answer.GetProperty("success").GetBoolean());
        Assert.Contains("syntax error", answer.GetProperty("message").GetString());
    }

    [Fact]
    public async Task A_stranger_is_sent_to_sign_in()
    {
        // A fresh Site has not signed in.
        Assert.Equal(HttpStatusCode.Redirect, (await new Site().Get("/Query/getResultQuery?id=select%201")).Status);
    }
}
