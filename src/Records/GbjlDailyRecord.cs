/*
 * Daily-record entity for one member: start and optional end times and coordinates, a finished
 * flag, a seconds total and a nullable tenant id, plus its repository contract.
 */
using System;
using Volo.Abp.Domain.Entities;
using Volo.Abp.Domain.Repositories;
using Zalvotia.Ics.Gbjl.Infos;

namespace Zalvotia.Ics.Gbjl.Records;

public class GbjlDailyRecord : Entity<Guid>
{
    public Guid MemberId { get; set; }
    /// <summary>
    /// Filled when the record is loaded through the repository's WithDetailsAsync.
    /// </summary>
    public GbjlMember? Member { get; set; }
    public DateTime StartTime { get; set; }
    public DateTime? EndTime { get; set; }
    public decimal StartLng { get; set; }
    public decimal StartLat { get; set; }
    public decimal? FinishedLng { get; set; }
    public decimal? FinishedLat { get; set; }
    public bool IsFinished { get; set; }
    public uint TotalSeconds { get; set; }
    public Guid? TenantId { get; set; }
}

public interface IGbjlDailyRecordRepository : IRepository<GbjlDailyRecord, Guid>
{
}
