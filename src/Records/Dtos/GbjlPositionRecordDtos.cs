/*
 * Position API shapes: stored point DTOs, a query for one member's points over a time range, and
 * lighter GbjlPositionDto lists grouped under a daily record.
 */
using System;
using System.Collections.Generic;
using Volo.Abp.Application.Dtos;

namespace Zalvotia.Ics.Gbjl.Records.Dtos;

public class GbjlPositionRecordDto : EntityDto<Guid>
{
    public Guid DailyId { get; set; }
    public DateTime RecordTime { get; set; }
    public decimal Longitude { get; set; }
    public decimal Latitude { get; set; }
    public decimal Accuracy { get; set; }
}

public class CreateGbjlPositionRecordDto
{
    public Guid DailyId { get; set; }
    public DateTime RecordTime { get; set; }
    public decimal Longitude { get; set; }
    public decimal Latitude { get; set; }
    public decimal Accuracy { get; set; }
}

public class GbjlPositionRecordGetListInputDto
{
    public Guid MemberId { get; set; }
    /// <summary>
    /// If these times are passed to the repository's time-range read, both ends count; for example,
    /// a point recorded at exactly EndTime is returned.
    /// </summary>
    public DateTime StartTime { get; set; }
    public DateTime EndTime { get; set; }
}

public class GbjlPositionDto
{
    public DateTime Time { get; set; }
    public decimal Lat { get; set; }
    public decimal Lng { get; set; }
    // [longitude, latitude]
    public decimal[]? Pos { get; set; }
}

public class GbjlDailyPositionDto
{
    public GbjlDailyRecordDto Daily { get; set; } = default!;
    public List<GbjlPositionDto> Positions { get; set; } = [];
}
