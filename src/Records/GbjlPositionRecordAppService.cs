/*
 * Returns a member's location history in two forms: a flat list of stored points for a time range,
 * and a list of daily records that each carry a thinned track. Daily records are mapped to DTOs
 * first. Each day's points are then fetched by member and daily id and filtered in order against
 * the last point kept.
 */
using System;
using Volo.Abp.Application.Services;
using Volo.Abp.Domain.Repositories;
using Zalvotia.Ics.Gbjl.Localization;
using Zalvotia.Ics.Gbjl.Records.Dtos;
using System.Collections.Generic;
using System.Linq;
using Volo.Abp.Application.Dtos;
using System.Threading.Tasks;
using Zalvotia.Ics.Gbjl.Records;
using Microsoft.Extensions.Caching.Distributed;

namespace Zalvotia.Ics.Gbjl.Records;

public class GbjlPositionRecordAppService : GbjlAppService, IGbjlPositionRecordAppService
{
    //注入
    private readonly IGbjlPositionRecordRepository RecordRepository;
    private readonly IGbjlDailyRecordRepository _dailyRepository;

    public GbjlPositionRecordAppService(IGbjlPositionRecordRepository recordRepository, IGbjlDailyRecordRepository dailyRepository)
    {
        RecordRepository = recordRepository;
        _dailyRepository = dailyRepository;
    }

    public virtual async Task<ListResultDto<GbjlPositionDto>> GetMinListAsync(GbjlPositionRecordGetListInputDto input)
    {
        var list = await RecordRepository.GetListAsync(input.MemberId, input.StartTime, input.EndTime);
        // Every stored point is kept, with latitude and longitude as separate fields.
        var dtos = list.Select(item => new GbjlPositionDto
        {
            Time = item.RecordTime,
            Lat = item.Latitude,
            Lng = item.Longitude
        }).ToList();
        return new ListResultDto<GbjlPositionDto>(dtos);
    }


    public virtual async Task<ListResultDto<GbjlDailyPositionDto>> GetDailyPositionAsync(GbjlPositionRecordGetListInputDto input)
    {
        // Only days whose StartTime lies inside the inclusive range are picked; a day that starts
        // before input.StartTime is left out even if it runs into the range.
        var dailies = await _dailyRepository.GetListAsync(_ => _.MemberId == input.MemberId && _.StartTime >= input.StartTime && _.StartTime <= input.EndTime);
        var dtos = dailies.Select(item => new GbjlDailyPositionDto
        {
            Daily = ObjectMapper.Map<GbjlDailyRecord, GbjlDailyRecordDto>(item)
        }).ToList();
        foreach (var item in dtos)
        {
            // One repository call per day, so the number of queries grows with the number of days.
            var positions = await RecordRepository.GetListAsync(input.MemberId, item.Daily.Id);
            item.Positions = new List<GbjlPositionDto>();
            GbjlPositionRecord lastRecord = null;
            for (int i = 0; i < positions.Count; i++)
            {
                GbjlPositionRecord position = positions[i];
                // The first and last points are always kept so the track keeps both ends.
                // lastRecord is null only before the first point, so that test repeats i == 0. Pos
                // is stored longitude first.
                if (i == 0 || i == positions.Count - 1 || lastRecord == null)
                {
                    item.Positions.Add(new GbjlPositionDto
                    {
                        Time = position.RecordTime,
                        Pos = [position.Longitude, position.Latitude]
                    });
                    lastRecord = position;
                }
                else
                {
                    // A middle point is dropped when Accuracy exceeds 10 or it lies less than 50
                    // from the last kept point. A dropped point does not move lastRecord, so small
                    // steps add up until a point is 50 or more from the last kept one.
                    if (position.Accuracy > 10 || MapHelper.GetDistance(new MapHelper.LngLat(Convert.ToDouble(position.Longitude), Convert.ToDouble(position.Latitude)), new MapHelper.LngLat(Convert.ToDouble(lastRecord.Longitude), Convert.ToDouble(lastRecord.Latitude))) < 50)
                    {
                        continue;
                    }
                    item.Positions.Add(new GbjlPositionDto
                    {
                        Time = position.RecordTime,
                        Pos = [position.Longitude, position.Latitude]
                    });
                    lastRecord = position;
                }
            }
        }
        return new ListResultDto<GbjlDailyPositionDto>(dtos);
    }

}
