/*
 * Reads and writes GPS points with raw SQL against per-member tables that are outside
 * GbjlDbContext's model. CreateTableAsync has to run for a member before InsertAsync or either
 * GetListAsync, which otherwise fail on a missing table. Both reads come back sorted by
 * RecordTime.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Volo.Abp.DependencyInjection;
using Zalvotia.Ics.Gbjl.Records;

namespace Zalvotia.Ics.Gbjl.EntityFrameworkCore;

// One table a member, named from the member id; the values go in as parameters.
public class GbjlPositionRecordRepository(GbjlDbContext dbContext) : IGbjlPositionRecordRepository, ITransientDependency
{
    /// <summary>
    /// Format "N" writes the id as 32 hex digits with no hyphens, and the double quotes make SQLite
    /// read the whole result as one identifier.
    /// </summary>
    private static string TableName(Guid memberId) => $"\"GbjlPositionRecords_{memberId:N}\"";

    public async Task CreateTableAsync(Guid memberId)
    {
        // IF NOT EXISTS lets this run more than once, and all six columns are TEXT.
        await dbContext.Database.ExecuteSqlRawAsync("CREATE TABLE IF NOT EXISTS " + TableName(memberId)
            + " (Id TEXT NOT NULL PRIMARY KEY, DailyId TEXT NOT NULL, RecordTime TEXT NOT NULL,"
            + " Longitude TEXT NOT NULL, Latitude TEXT NOT NULL, Accuracy TEXT NOT NULL)");
    }

    public async Task InsertAsync(Guid memberId, GbjlPositionRecord record)
    {
        // A new id is always assigned and written back onto the caller's record, replacing any id
        // it had.
        record.Id = Guid.NewGuid();
        await dbContext.Database.ExecuteSqlRawAsync("INSERT INTO " + TableName(memberId)
            + " (Id, DailyId, RecordTime, Longitude, Latitude, Accuracy) VALUES ({0}, {1}, {2}, {3}, {4}, {5})",
            record.Id, record.DailyId, record.RecordTime, record.Longitude, record.Latitude, record.Accuracy);
    }

    public Task<List<GbjlPositionRecord>> GetListAsync(Guid memberId, DateTime startTime, DateTime endTime)
    {
        return dbContext.Database.SqlQueryRaw<GbjlPositionRecord>("SELECT * FROM " + TableName(memberId)
            + " WHERE RecordTime >= {0} AND RecordTime <= {1} ORDER BY RecordTime", startTime, endTime).ToListAsync();
    }

    public Task<List<GbjlPositionRecord>> GetListAsync(Guid memberId, Guid dailyId)
    {
        return dbContext.Database.SqlQueryRaw<GbjlPositionRecord>("SELECT * FROM " + TableName(memberId)
            + " WHERE DailyId = {0} ORDER BY RecordTime", dailyId).ToListAsync();
    }
}
