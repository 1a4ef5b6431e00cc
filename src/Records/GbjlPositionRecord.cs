/*
 * Position point entity and the contract for storing it with raw SQL, per member.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Volo.Abp.Domain.Entities;

namespace Zalvotia.Ics.Gbjl.Records;

/// <summary>
/// The fields match the columns GbjlPositionRecordRepository creates, and Id is set there on
/// insert.
/// </summary>
public class GbjlPositionRecord : Entity<Guid>
{
    public Guid DailyId { get; set; }
    public DateTime RecordTime { get; set; }
    public decimal Longitude { get; set; }
    public decimal Latitude { get; set; }
    public decimal Accuracy { get; set; }
}

// Position records live in one table a member.
public interface IGbjlPositionRecordRepository
{
    /// <summary>
    /// Has to run for a member before any of the other three calls.
    /// </summary>
    Task CreateTableAsync(Guid memberId);
    Task InsertAsync(Guid memberId, GbjlPositionRecord record);
    Task<List<GbjlPositionRecord>> GetListAsync(Guid memberId, DateTime startTime, DateTime endTime);
    Task<List<GbjlPositionRecord>> GetListAsync(Guid memberId, Guid dailyId);
}
