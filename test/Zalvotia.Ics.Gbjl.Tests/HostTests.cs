/*
 * Checks that a freshly started host answers 401 to an anonymous call and, for the admin, returns
 * an empty project page and an empty member list from its new database.
 */
using System.Net;

namespace Zalvotia.Ics.Gbjl.Tests;

public class HostTests(GbjlApp app) : IClassFixture<GbjlApp>
{
    [Fact]
    public async Task Start_serves_the_app_services_behind_the_sign_in()
    {
        await app.GetAsync("/api/app/gbjl-project", HttpStatusCode.Unauthorized, user: null);
        var projects = await app.GetAsync("/api/app/gbjl-project");
        Assert.Equal(0, projects.GetProperty("totalCount").GetInt32());
        Assert.Empty(projects.GetProperty("items").EnumerateArray());
        Assert.Empty((await app.GetAsync("/api/app/gbjl-member/all-list")).GetProperty("items").EnumerateArray());
    }
}
