/*
 * Drives the catalogue services end to end through GbjlApp as admin: create, filtered and paged
 * lists, get, update and delete, plus the parsing of road route text, member lookups by code and
 * the permission checks. All tests of the class share one database, so each one asserts only on
 * rows it made itself and picks them out by a name prefix, by an id or by a reference that no
 * other test uses.
 */
using System.Net;
using System.Text.Json;

namespace Zalvotia.Ics.Gbjl.Tests;

public class InfoTests(GbjlApp app) : IClassFixture<GbjlApp>
{
    [Theory]
    [InlineData("gbjl-project")]
    [InlineData("gbjl-department")]
    [InlineData("gbjl-job")]
    [InlineData("gbjl-tunnel")]
    public async Task Named_catalogue_creates_gets_lists_updates_deletes(string service)
    {
        var url = "/api/app/" + service;
        var alpha = await app.CreateAsync(service, new { name = "Catalogue Alpha" });
        await app.CreateAsync(service, new { name = "Catalogue Beta" });
        // Both rows match name=Catalogue, so totalCount is 2 while maxResultCount=1 returns one
        // item, and sorting by name descending makes that item Beta.
        var page = await app.GetAsync(url + "?name=Catalogue&sorting=name desc&maxResultCount=1");
        Assert.Equal(2, page.GetProperty("totalCount").GetInt32());
        Assert.Equal(["Catalogue Beta"], await app.NamesAsync(url + "?name=Catalogue&sorting=name desc&maxResultCount=1"));
        // filter also matches on part of a name: "Catalogue Alp" finds Alpha alone.
        Assert.Equal(["Catalogue Alpha"], await app.NamesAsync(url + "?filter=Catalogue Alp"));
        await app.PutAsync($"{url}/{alpha}", new { name = "Gamma" });
        Assert.Equal("Gamma", (await app.GetAsync($"{url}/{alpha}")).GetProperty("name").GetString());
        await app.DeleteAsync($"{url}/{alpha}");
        // A deleted id answers 404, the status the host gives for a missing entity.
        await app.GetAsync($"{url}/{alpha}", HttpStatusCode.NotFound);
        // all-list is not paged; the prefix check drops rows that other tests of the class put in
        // the same table.
        Assert.Equal(["Catalogue Beta"], (await app.NamesAsync(url + "/all-list")).Where(n => n.StartsWith("Catalogue")));
    }

    [Fact]
    public async Task Sections_are_listed_by_project_and_name()
    {
        var project = await app.CreateAsync("gbjl-project", new { name = "G60" });
        var section = await app.CreateAsync("gbjl-section", new { name = "North", projectId = project });
        // This section's projectId names no project and is still accepted; it is the control that
        // the projectId filter must leave out.
        await app.CreateAsync("gbjl-section", new { name = "South", projectId = Guid.NewGuid() });
        Assert.Equal(["North"], await app.NamesAsync($"/api/app/gbjl-section?projectId={project}"));
        // name=Sou matches South on part of its name.
        Assert.Equal(["South"], await app.NamesAsync("/api/app/gbjl-section?name=Sou"));
        await app.PutAsync($"/api/app/gbjl-section/{section}", new { name = "East", projectId = project });
        // The update renames the same row, so the project's list shows East in place of North.
        Assert.Equal(["East"], await app.NamesAsync($"/api/app/gbjl-section?projectId={project}"));
        await app.DeleteAsync($"/api/app/gbjl-section/{section}");
        var all = await app.NamesAsync("/api/app/gbjl-section/all-list");
        Assert.Contains("South", all);
        Assert.DoesNotContain("East", all);
    }

    [Fact]
    public async Task Roads_are_kept_and_listed_with_their_route_points()
    {
        var section = Guid.NewGuid();
        // Route text holds one point per line, as a K mark and two numbers separated by commas.
        var road = await app.CreateAsync("gbjl-road", new { name = "R1", sectionId = section, data = "K0+000,30.1,120.1\nK0+100,30.2,120.2" });
        await app.CreateAsync("gbjl-road", new { name = "R2", sectionId = Guid.NewGuid() });
        Assert.Equal(["R1"], await app.NamesAsync($"/api/app/gbjl-road?sectionId={section}"));
        await app.PutAsync($"/api/app/gbjl-road/{road}", new { name = "R1", sectionId = section, data2 = "K0+000,30.1,120.1" });
        var r1 = (await app.GetAsync("/api/app/gbjl-road/all-list")).GetProperty("items").EnumerateArray()
            .Single(r => r.GetProperty("name").GetString() == "R1");
        // data was left out of the update and comes back empty rather than keeping R1's two
        // earlier points, so an update replaces both lists.
        Assert.Empty(r1.GetProperty("data").EnumerateArray());
        // K0+000 parses to k 0.
        Assert.Equal(0, r1.GetProperty("data2")[0].GetProperty("k").GetDouble());
        await app.DeleteAsync($"/api/app/gbjl-road/{road}");
        Assert.DoesNotContain("R1", await app.NamesAsync("/api/app/gbjl-road/all-list"));
    }

    [Fact]
    public async Task Route_text_parsing_rules()
    {
        // The lines cover a mark with no K form (AB), a blank line and marks 5 apart, and data2
        // ends in CR LF.
        await app.CreateAsync("gbjl-road", new
        {
            name = "Parsed",
            sectionId = Guid.NewGuid(),
            data = "AB,30.0,120.0\nK12+300,30.1,120.1\n\nK12+305,30.2,120.2\nK12+310,30.3,120.3\nK12+315,30.4,120.4",
            data2 = "K1+000,31.5,121.5\r\n"
        });
        var road = (await app.GetAsync("/api/app/gbjl-road/all-list")).GetProperty("items").EnumerateArray()
            .Single(r => r.GetProperty("name").GetString() == "Parsed");
        var data = road.GetProperty("data").EnumerateArray().ToList();
        // Six data lines give four points: AB gets k 0, K12+300 gives 12 × 1000 + 300 = 12300, and
        // the blank line and K12+305 give none.
        Assert.Equal([0d, 12300d, 12310d, 12315d], data.Select(p => p.GetProperty("k").GetDouble()));
        // pos puts the third field before the second: the line K12+300,30.1,120.1 gives [120.1,
        // 30.1].
        Assert.Equal([120.1, 30.1], data[1].GetProperty("pos").EnumerateArray().Select(v => v.GetDouble()));
        // The trailing CR LF adds no empty point to data2.
        var data2 = road.GetProperty("data2").EnumerateArray().Single();
        Assert.Equal(1000d, data2.GetProperty("k").GetDouble());
        Assert.Equal([121.5, 31.5], data2.GetProperty("pos").EnumerateArray().Select(v => v.GetDouble()));
    }

    [Fact]
    public async Task Members_are_kept_and_listed_with_their_cached_state()
    {
        var project = await app.CreateAsync("gbjl-project", new { name = "M-Project" });
        var member = await app.CreateAsync("gbjl-member", new { name = "Zhang", projectName = "G60", projectId = project });
        var dto = await app.GetAsync($"/api/app/gbjl-member/{member}");
        // project is read from the stored project row, while projectName stays as sent even though
        // it differs from that row's name.
        Assert.Equal("M-Project", dto.GetProperty("project").GetProperty("name").GetString());
        Assert.Equal("G60", dto.GetProperty("projectName").GetString());
        await app.PutAsync($"/api/app/gbjl-member/{member}", new { name = "Zhang", code = "E001", projectId = project });
        Assert.Equal(["Zhang"], await app.NamesAsync("/api/app/gbjl-member?code=E001"));
        var listed = (await app.GetAsync("/api/app/gbjl-member/all-list")).GetProperty("items").EnumerateArray()
            .Single(m => m.GetProperty("id").GetString() == member);
        // position and daily are null for a member that has never clocked in or uploaded.
        Assert.Equal(JsonValueKind.Null, listed.GetProperty("position").ValueKind);
        Assert.Equal(JsonValueKind.Null, listed.GetProperty("daily").ValueKind);
        await app.DeleteAsync($"/api/app/gbjl-member/{member}");
        await app.GetAsync($"/api/app/gbjl-member/{member}", HttpStatusCode.NotFound);
    }

    [Fact]
    public async Task Member_filters_narrow_the_list()
    {
        // Other has none of the four references and no code, so each filter must leave it out;
        // code=F- and name=Filt show that both match on part of the text.
        var ids = (await app.CreateMemberAsync("Filtered", "F-7")).Refs;
        await app.CreateAsync("gbjl-member", new { name = "Other" });
        foreach (var query in new[] { $"projectId={ids[0]}", $"sectionId={ids[1]}", $"departmentId={ids[2]}", $"jobId={ids[3]}", "code=F-", "name=Filt", "filter=Filt" })
        {
            Assert.Equal(["Filtered"], await app.NamesAsync("/api/app/gbjl-member?" + query));
        }
    }

    [Fact]
    public async Task Member_by_code_is_the_stored_member_else_the_default()
    {
        var member = await app.CreateAsync("gbjl-member", new { name = "Coded" });
        await app.PutAsync($"/api/app/gbjl-member/{member}", new { name = "Coded", code = "C-100" });
        Assert.Equal(member, (await app.GetAsync("/api/app/gbjl-cache-manager/member?code=C-100")).GetProperty("id").GetString());
        var unknown = await app.GetAsync("/api/app/gbjl-cache-manager/member?code=C-404");
        Assert.Equal("C-404", unknown.GetProperty("code").GetString());
        // An unknown code gives no 404 but a default member that carries the code asked for and an
        // empty Guid id.
        Assert.Equal(Guid.Empty.ToString(), unknown.GetProperty("id").GetString());
    }

    [Fact]
    public async Task Weixin_members_are_keyed_by_open_id()
    {
        var member = Guid.NewGuid();
        // Creating a weixin member needs a signed-in user.
        await app.SendAsync(HttpMethod.Post, "/api/app/gbjl-weixin-member", new { id = "open-1", memberId = member }, HttpStatusCode.Unauthorized, null);
        // The id is the client's open id, not a generated Guid, and the create returns it as
        // given.
        Assert.Equal("open-1", await app.CreateAsync("gbjl-weixin-member", new { id = "open-1", memberId = Guid.NewGuid() }));
        await app.PutAsync("/api/app/gbjl-weixin-member/open-1", new { memberId = member });
        Assert.Equal(member.ToString(), (await app.GetAsync("/api/app/gbjl-weixin-member/open-1")).GetProperty("memberId").GetString());
        // The count is 1 because no other test of the class makes weixin members.
        Assert.Equal(1, (await app.GetAsync("/api/app/gbjl-weixin-member")).GetProperty("totalCount").GetInt32());
        await app.DeleteAsync("/api/app/gbjl-weixin-member/open-1");
        await app.GetAsync("/api/app/gbjl-weixin-member/open-1", HttpStatusCode.NotFound);
    }

    [Fact]
    public async Task Checked_calls_refuse_anonymous_and_unpermitted_users()
    {
        await app.GetAsync("/api/app/gbjl-section", HttpStatusCode.Unauthorized, user: null);
        var refused = await app.GetAsync("/api/app/gbjl-section", HttpStatusCode.Forbidden, user: GbjlApp.Guest);
        // The refusal comes back as a JSON error object with a code, not as an empty body.
        Assert.Equal("Volo.Authorization:010001", refused.GetProperty("error").GetProperty("code").GetString());
        await app.SendAsync(HttpMethod.Post, "/api/app/gbjl-member", new { name = "x" }, HttpStatusCode.Forbidden, GbjlApp.Guest);
    }
}
