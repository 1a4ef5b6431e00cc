/*
 * Daily-record API shapes. A record opens with a start time and position and later gets an end
 * time and position. Create carries the start side and update adds the end side. The start and end
 * inputs carry bare coordinates, and the monthly report returns per-member lists of day entries.
 */
using System;
using System.Collections.Generic;
using Volo.Abp.Application.Dtos;
using Zalvotia.Ics.Gbjl.Infos.Dtos;

namespace Zalvotia.Ics.Gbjl.Records.Dtos;

public class GbjlDailyRecordDto : EntityDto<Guid>
{
    public Guid MemberId { get; set; }
    public DateTime StartTime { get; set; }
    /// <summary>
    /// EndTime is nullable, as are the finishing coordinates, so an unfinished record can lack
    /// them.
    /// </summary>
    public DateTime? EndTime { get; set; }
    public decimal StartLng { get; set; }
    public decimal StartLat { get; set; }
    public decimal? FinishedLng { get; set; }
    public decimal? FinishedLat { get; set; }
    public bool IsFinished { get; set; }
    /// <summary>
    /// Unsigned, so it is never negative; it tops out at 4,294,967,295 seconds.
    /// </summary>
    public uint TotalSeconds { get; set; }
}

public class CreateGbjlDailyRecordDto
{
    public Guid MemberId { get; set; }
    public DateTime StartTime { get; set; }
    public decimal StartLng { get; set; }
    public decimal StartLat { get; set; }
    public bool IsFinished { get; set; }
    public uint TotalSeconds { get; set; }
}

public class UpdateGbjlDailyRecordDto : CreateGbjlDailyRecordDto
{
    public DateTime? EndTime { get; set; }
    public decimal? FinishedLng { get; set; }
    public decimal? FinishedLat { get; set; }
}

public class GbjlDailyRecordGetListInput : PagedAndSortedResultRequestDto
{
    public Guid? MemberId { get; set; }
    public DateTime? StartDate { get; set; }
    public DateTime? EndDate { get; set; }
    public DateTime? StartTime { get; set; }
    public DateTime? EndTime { get; set; }
    public bool? IsFinished { get; set; }
    public Guid? ProjectId { get; set; }
    public Guid? SectionId { get; set; }
    public Guid? DepartmentId { get; set; }
    public Guid? JobId { get; set; }
    public string? Name { get; set; }
}

/// <summary>
/// Holds only a position; the member and the start time are not part of this input.
/// </summary>
public class StartDailyInputDto
{
    public decimal Lng { get; set; }
    public decimal Lat { get; set; }
}

/// <summary>
/// DailyId picks the record to close with this end position.
/// </summary>
public class EndDailyInputDto
{
    public Guid DailyId { get; set; }
    public decimal Lng { get; set; }
    public decimal Lat { get; set; }
}

public class GbjlDailyMonthlyReportGetListInput
{
    public DateTime Date { get; set; }
}

public class GbjlDailyMonthlyReportDto
{
    public GbjlMemberDto Member { get; set; } = default!;
    public List<GbjlDailyMonthlyReportItemDto> Items { get; set; } = [];
}

public class GbjlDailyMonthlyReportItemDto
{
    public int Day { get; set; }
    public GbjlDailyMemberMonthlyReportState State { get; set; }
    public DateTime? StartTime { get; set; }
}

/// <summary>
/// System.Text.Json writes these as numbers by default: Normal is 0, Late is 1 and Absent is 2.
/// </summary>
public enum GbjlDailyMemberMonthlyReportState
{
    Normal,
    Late,
    Absent
}
