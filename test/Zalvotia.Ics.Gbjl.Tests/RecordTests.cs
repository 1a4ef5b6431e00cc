/*
 * Covers message, daily and position records and the clock-in, clock-out and upload calls of
 * gbjl-data; the tests check these calls through the records they store and through the cached
 * daily record and position that all-list shows for each member. Several outcomes hang on the
 * clock: the monthly report uses the month before the current one, clock-out is refused until
 * 17:30, and track spans are cut from the current time. MemberCreatedTests has a fixture of its
 * own, so its member is the first one in a fresh database.
 */
using System.Net;
using System.Text.Json;

namespace Zalvotia.Ics.Gbjl.Tests;

public class RecordTests(GbjlApp app) : IClassFixture<GbjlApp>
{
    /// <summary>
    /// Midnight on the first day of the previous month; in January it falls in December of the year
    /// before.
    /// </summary>
    private static readonly DateTime LastMonth = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddMonths(-1);

    private async Task<List<string>> IdsAsync(string url)
        => (await app.GetAsync(url)).GetProperty("items").EnumerateArray().Select(e => e.GetProperty("id").GetString()!).ToList();

    private async Task<JsonElement> StartDailyAsync(string member)
        => await app.PostAsync($"/api/app/gbjl-data/start-daily?memberId={member}", new { lng = 120.1, lat = 30.2 });

    private async Task<string> ErrorCodeAsync(string url, object? body = null)
        => (await app.PostAsync(url, body ?? new { lng = 120.3, lat = 30.3 }, HttpStatusCode.Forbidden)).GetProperty("error").GetProperty("code").GetString()!;

    private async Task<JsonElement> ListedMemberAsync(string member)
        => (await app.GetAsync("/api/app/gbjl-member/all-list")).GetProperty("items").EnumerateArray()
            .Single(m => m.GetProperty("id").GetString() == member);

    [Fact]
    public async Task Message_records_are_kept_and_listed_by_member_and_its_references()
    {
        var (member, refs) = await app.CreateMemberAsync("Messaged", "M-1");
        var other = await app.CreateAsync("gbjl-member", new { name = "Unmessaged" });
        var record = await app.CreateAsync("gbjl-message-record", new { memberId = member, content = "arrived" });
        var control = await app.CreateAsync("gbjl-message-record", new { memberId = other, content = "left" });
        // Each query names the member or one of its four references, so the control record of the
        // unreferenced member must never appear.
        foreach (var query in new[] { $"memberId={member}", $"projectId={refs[0]}", $"sectionId={refs[1]}", $"departmentId={refs[2]}", $"jobId={refs[3]}" })
        {
            var ids = await IdsAsync("/api/app/gbjl-message-record?" + query);
            Assert.Contains(record, ids);
            Assert.DoesNotContain(control, ids);
        }
        await app.PutAsync($"/api/app/gbjl-message-record/{record}", new { memberId = member, content = "edited" });
        Assert.Equal("edited", (await app.GetAsync($"/api/app/gbjl-message-record/{record}")).GetProperty("content").GetString());
        await app.DeleteAsync($"/api/app/gbjl-message-record/{record}");
        await app.GetAsync($"/api/app/gbjl-message-record/{record}", HttpStatusCode.NotFound);
    }

    [Fact]
    public async Task Daily_records_are_kept_and_listed_by_every_filter()
    {
        var (member, refs) = await app.CreateMemberAsync("Listed", "D-1");
        var other = await app.CreateAsync("gbjl-member", new { name = "Unlisted" });
        var record = await app.CreateAsync("gbjl-daily-record", new { memberId = member, startTime = "2020-01-02T08:00:00" });
        var control = await app.CreateAsync("gbjl-daily-record", new { memberId = other, startTime = "2020-01-03T08:00:00" });
        // The update sets isFinished so that the isFinished=true filter has something to find.
        await app.PutAsync($"/api/app/gbjl-daily-record/{record}", new { memberId = member, startTime = "2020-01-02T08:00:00", isFinished = true });
        foreach (var query in new[]
        {
            $"memberId={member}", "startDate=2020-01-02&endDate=2020-01-02", "startTime=2020-01-02T07:00&endTime=2020-01-02T09:00",
            "isFinished=true", $"projectId={refs[0]}", $"sectionId={refs[1]}", $"departmentId={refs[2]}", $"jobId={refs[3]}", "name=Listed"
        })
        {
            var ids = await IdsAsync("/api/app/gbjl-daily-record?" + query);
            Assert.Contains(record, ids);
            Assert.DoesNotContain(control, ids);
        }
        Assert.True((await app.GetAsync($"/api/app/gbjl-daily-record/{record}")).GetProperty("isFinished").GetBoolean());
        await app.DeleteAsync($"/api/app/gbjl-daily-record/{record}");
        await app.GetAsync($"/api/app/gbjl-daily-record/{record}", HttpStatusCode.NotFound);
    }

    [Fact]
    public async Task Monthly_report_gives_each_day_normal_late_or_absent()
    {
        var member = await app.CreateAsync("gbjl-member", new { name = "Reported" });
        // Day 2 gets records at 08:30 and 10:00, day 3 gets one at 09:30, and days 1 and 4 get
        // none.
        await app.CreateAsync("gbjl-daily-record", new { memberId = member, startTime = LastMonth.AddDays(1).AddHours(8.5) });
        await app.CreateAsync("gbjl-daily-record", new { memberId = member, startTime = LastMonth.AddDays(1).AddHours(10) });
        await app.CreateAsync("gbjl-daily-record", new { memberId = member, startTime = LastMonth.AddDays(2).AddHours(9.5) });
        JsonElement Report(JsonElement list) => list.GetProperty("items").EnumerateArray()
            .Single(r => r.GetProperty("member").GetProperty("id").GetString() == member).GetProperty("items");
        var items = Report(await app.GetAsync($"/api/app/gbjl-daily-record/monthly-report-list?date={LastMonth:yyyy-MM-dd}"));
        Assert.Equal(DateTime.DaysInMonth(LastMonth.Year, LastMonth.Month), items.GetArrayLength());
        // The test expects day 1 absent (2), day 2 normal (0) since one of its records is at
        // 08:30, day 3 late (1) and day 4 absent.
        Assert.Equal([2, 0, 1, 2], items.EnumerateArray().Take(4).Select(i => i.GetProperty("state").GetInt32()));
        var thisMonth = Report(await app.GetAsync($"/api/app/gbjl-daily-record/monthly-report-list?date={DateTime.Today:yyyy-MM-dd}"));
        // For the current month the report stops at today, with one item per day so far.
        Assert.Equal(DateTime.Today.Day, thisMonth.GetArrayLength());
    }

    [Fact]
    public async Task Clock_in_opens_one_record_a_day_and_caches_it()
    {
        var member = await app.CreateAsync("gbjl-member", new { name = "Clocked in" });
        var first = await StartDailyAsync(member);
        // A second clock-in on the same day returns the record that is already open.
        Assert.Equal(first.GetProperty("id").GetString(), (await StartDailyAsync(member)).GetProperty("id").GetString());
        Assert.Equal(first.GetProperty("id").GetString(), (await ListedMemberAsync(member)).GetProperty("daily").GetProperty("id").GetString());
        Assert.Equal(1, (await app.GetAsync($"/api/app/gbjl-daily-record?memberId={member}")).GetProperty("totalCount").GetInt32());
    }

    [Fact]
    public async Task Clock_out_after_half_past_five_closes_the_open_record()
    {
        var member = await app.CreateAsync("gbjl-member", new { name = "Clocked out" });
        var url = $"/api/app/gbjl-data/end-daily?memberId={member}";
        // This branch follows the wall clock: until 17:30 end-daily is refused with 100002
        // whatever records exist, and the test ends there.
        if (DateTime.Now <= DateTime.Today.AddHours(17.5))
        {
            Assert.Equal("Ics.GBJL:100002", await ErrorCodeAsync(url));
            return;
        }
        // After 17:30 a member with no open record gets 100001.
        Assert.Equal("Ics.GBJL:100001", await ErrorCodeAsync(url));
        await StartDailyAsync(member);
        var closed = await app.PostAsync(url, new { lng = 120.3, lat = 30.3 });
        Assert.True(closed.GetProperty("isFinished").GetBoolean());
        Assert.Equal(120.3m, closed.GetProperty("finishedLng").GetDecimal());
        Assert.True((await ListedMemberAsync(member)).GetProperty("daily").GetProperty("isFinished").GetBoolean());
        // A record that is already closed cannot be closed again, and the same 100001 comes back.
        Assert.Equal("Ics.GBJL:100001", await ErrorCodeAsync(url));
    }

    [Fact]
    public async Task Upload_needs_todays_record_and_caches_the_current_position()
    {
        var member = await app.CreateAsync("gbjl-member", new { name = "Uploading" });
        var url = $"/api/app/gbjl-data/upload?memberId={member}";
        var point = new { recordTime = DateTime.Now, longitude = 120.5m, latitude = 30.5m, accuracy = 5m };
        // An upload before any clock-in today gives 100003.
        Assert.Equal("Ics.GBJL:100003", await ErrorCodeAsync(url, point));
        var daily = (await StartDailyAsync(member)).GetProperty("id").GetString();
        await app.PostAsync(url, point, HttpStatusCode.NoContent);
        var position = (await ListedMemberAsync(member)).GetProperty("position");
        Assert.Equal(daily, position.GetProperty("dailyId").GetString());
        Assert.Equal(120.5m, position.GetProperty("longitude").GetDecimal());
    }

    [Fact]
    public async Task Tracks_give_raw_points_in_a_span_and_thinned_daily_positions()
    {
        var member = await app.CreateAsync("gbjl-member", new { name = "Tracked" });
        var daily = (await StartDailyAsync(member)).GetProperty("id").GetString();
        // Only whole seconds are kept, so the :s format of the span below equals the stored record
        // times, and its two ends take points 1 and 3.
        var start = DateTime.Today.AddSeconds((int)DateTime.Now.TimeOfDay.TotalSeconds);
        // 0 m (first), 22 m (within 50 m), 111 m at accuracy 20, 67 m, and the last one at accuracy 50.
        var points = new[] { (30.2m, 5m), (30.2002m, 5m), (30.201m, 20m), (30.2006m, 5m), (30.2007m, 50m) };
        for (var i = 0; i < points.Length; i++)
        {
            await app.PostAsync($"/api/app/gbjl-data/upload?memberId={member}",
                new { recordTime = start.AddSeconds(i), longitude = 120.1m, latitude = points[i].Item1, accuracy = points[i].Item2 }, HttpStatusCode.NoContent);
        }
        var span = $"memberId={member}&startTime={start.AddSeconds(1):s}&endTime={start.AddSeconds(3):s}";
        var raw = (await app.GetAsync("/api/app/gbjl-position-record/min-list?" + span)).GetProperty("items");
        // min-list returns the raw points in the span with both ends included: points 1 to 3, not
        // thinned.
        Assert.Equal([30.2002m, 30.201m, 30.2006m], raw.EnumerateArray().Select(p => p.GetProperty("lat").GetDecimal()));
        var day = $"memberId={member}&startTime={DateTime.Today:s}&endTime={DateTime.Today.AddDays(1):s}";
        var track = (await app.GetAsync("/api/app/gbjl-position-record/daily-position?" + day)).GetProperty("items").EnumerateArray().Single();
        Assert.Equal(daily, track.GetProperty("daily").GetProperty("id").GetString());
        // The thinned track keeps point 0, drops the 22 m point and the accuracy-20 point, keeps
        // the 67 m point, and keeps the last point although it is only about 11 m past the one
        // before.
        Assert.Equal([30.2m, 30.2006m, 30.2007m], track.GetProperty("positions").EnumerateArray().Select(p => p.GetProperty("pos")[1].GetDecimal()));
    }
}

/// <summary>
/// Has a fixture of its own, so its lookup of code 1 runs on a database with no members.
/// </summary>
public class MemberCreatedTests(GbjlApp app) : IClassFixture<GbjlApp>
{
    [Fact]
    public async Task A_created_member_drops_its_cached_code_and_gets_a_position_table()
    {
        var url = "/api/app/gbjl-cache-manager/member?code=1";
        // With no members, code 1 resolves to the default member with an empty Guid.
        Assert.Equal(Guid.Empty.ToString(), (await app.GetAsync(url)).GetProperty("id").GetString());
        var member = await app.CreateAsync("gbjl-member", new { name = "New" });
        // The same lookup now finds the new member, so the test relies on creation dropping
        // whatever the first lookup left in the cache and on the first member getting code 1.
        Assert.Equal(member, (await app.GetAsync(url)).GetProperty("id").GetString());
        await app.PostAsync($"/api/app/gbjl-data/start-daily?memberId={member}", new { lng = 1, lat = 2 });
        // An upload that answers 204 right after creation is the test's check on the member's
        // position storage.
        await app.PostAsync($"/api/app/gbjl-data/upload?memberId={member}", new { recordTime = DateTime.Now, longitude = 1, latitude = 2 }, HttpStatusCode.NoContent);
    }
}
