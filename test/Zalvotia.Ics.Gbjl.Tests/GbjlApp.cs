/*
 * Hosts the program in memory for HTTP tests: each factory instance points the Default connection
 * string at its own temporary SQLite file, adds a guest user through configuration and deletes the
 * file when disposed. Every helper goes through SendAsync, which adds Basic credentials, checks
 * the status code and parses the JSON reply, so a wrong status fails the test with the server's
 * reply in the message. xUnit class fixtures share one instance across a test class, so rows made
 * by one test stay visible to the next.
 */
using System.Net;
using System.Net.Http.Json;
using System.Text;
using System.Text.Json;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;

namespace Zalvotia.Ics.Gbjl.Tests;

// The real program over HTTP, on a SQLite file of its own; "guest" signs in with no permission.
public class GbjlApp : WebApplicationFactory<Program>
{
    public const string Admin = "admin:1q2w3E*";
    public const string Guest = "guest:guest";
    private readonly string _database = Path.Combine(Path.GetTempPath(), $"gbjl-test-{Guid.NewGuid():N}.db");

    protected override void ConfigureWebHost(IWebHostBuilder builder)
    {
        builder.UseSetting("ConnectionStrings:Default", $"Data Source={_database}");
        // Users:1 sets the second entry of the configured Users list and leaves entry 0 as the
        // program configures it.
        builder.UseSetting("Users:1:UserName", "guest");
        builder.UseSetting("Users:1:Password", "guest");
    }

    public async Task<JsonElement> SendAsync(HttpMethod method, string url, object? body = null,
        HttpStatusCode expected = HttpStatusCode.OK, string? user = Admin)
    {
        var request = new HttpRequestMessage(method, url) { Content = body == null ? null : JsonContent.Create(body) };
        if (user != null)
        {
            // The user string is name:password, and its UTF-8 bytes in Base64 form the Basic
            // credential; a null user sends no header, which the tests use to get 401.
            request.Headers.Authorization = new("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes(user)));
        }
        var response = await CreateClient().SendAsync(request);
        var text = await response.Content.ReadAsStringAsync();
        Assert.True(expected == response.StatusCode, $"{method} {url}: {(int)response.StatusCode} {text}");
        // An empty body, as with 204 No Content, gives the default JsonElement, whose properties
        // cannot be read.
        return text.Length == 0 ? default : JsonDocument.Parse(text).RootElement;
    }

    public Task<JsonElement> GetAsync(string url, HttpStatusCode expected = HttpStatusCode.OK, string? user = Admin)
        => SendAsync(HttpMethod.Get, url, null, expected, user);

    public Task<JsonElement> PostAsync(string url, object body, HttpStatusCode expected = HttpStatusCode.OK)
        => SendAsync(HttpMethod.Post, url, body, expected);

    public async Task<string> CreateAsync(string service, object body)
        => (await PostAsync("/api/app/" + service, body)).GetProperty("id").GetString()!;

    // A member with its own project, section, department and job; Refs holds their ids in that order.
    public async Task<(string Member, string[] Refs)> CreateMemberAsync(string name, string code)
    {
        var refs = new List<string>();
        foreach (var service in new[] { "gbjl-project", "gbjl-section", "gbjl-department", "gbjl-job" })
        {
            refs.Add(await CreateAsync(service, new { name }));
        }
        var member = await CreateAsync("gbjl-member", new { name });
        // The create call sends only the name; the code and the references are set by this update.
        await PutAsync($"/api/app/gbjl-member/{member}", new
        {
            name, code, projectId = refs[0], sectionId = refs[1], departmentId = refs[2], jobId = refs[3]
        });
        return (member, refs.ToArray());
    }

    public Task<JsonElement> PutAsync(string url, object body) => SendAsync(HttpMethod.Put, url, body);

    public Task<JsonElement> DeleteAsync(string url) => SendAsync(HttpMethod.Delete, url, null, HttpStatusCode.NoContent);

    public async Task<List<string>> NamesAsync(string url)
        => (await GetAsync(url)).GetProperty("items").EnumerateArray().Select(e => e.GetProperty("name").GetString()!).ToList();

    protected override void Dispose(bool disposing)
    {
        base.Dispose(disposing);
        File.Delete(_database);
    }
}
