using AutoMapper;
using Zalvotia.Ics.Gbjl.Records;
using Zalvotia.Ics.Gbjl.Records.Dtos;
using Zalvotia.Ics.Gbjl.Records.Etos;
using Zalvotia.Ics.Gbjl.Infos;
using Zalvotia.Ics.Gbjl.Infos.Dtos;
using System.Collections.Generic;
using System;

namespace Zalvotia.Ics.Gbjl;

/// <summary>
/// This class can be used to define AutoMapper profile.
/// </summary>
public class GbjlApplicationAutoMapperProfile : Profile
{
    /// <summary>
    /// This is the character set kept when reading a stake number. It is filled in the constructor
    /// before any map that uses it can run.
    /// </summary>
    private List<char> _numberAndPointArr;
    public GbjlApplicationAutoMapperProfile()
    {
        _numberAndPointArr = new List<char>() { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9', '.' };
        /* You can configure your AutoMapper mapping configuration here.
         * Alternatively, you can split your mapping configurations
         * into multiple profile classes for a better organization. */
        CreateMap<GbjlMember, GbjlMemberDto>()
          .ForMember(_ => _.Position, opts => opts.Ignore())
          .ForMember(_ => _.Daily, opts => opts.Ignore())
          .ForMember(_ => _.Project, opts => opts.MapFrom(s => s.ProjectInfo))
          .ForMember(_ => _.Section, opts => opts.MapFrom(s => s.SectionInfo))
          .ForMember(_ => _.Department, opts => opts.MapFrom(s => s.DepartmentInfo))
          .ForMember(_ => _.Job, opts => opts.MapFrom(s => s.JobInfo))
          .ForMember(_ => _.ProjectName, opts => opts.MapFrom(s => s.Project))
          ;
        //GbjlMember
        CreateMap<CreateGbjlMemberDto, GbjlMember>(MemberList.Source)   //AddMember主要传入参数
            .ForMember(_ => _.Code, opts => opts.MapFrom(s => "1"))
             .ForMember(_ => _.ImgUrl, opts => opts.MapFrom(s => "1"))
            .ForMember(_ => _.Project, opts => opts.MapFrom(s => s.ProjectName))
            .ForSourceMember(_ => _.ProjectName, opts => opts.DoNotValidate());  //不映射ProjectName
        // MemberList.Source makes configuration validation require every DTO member to be used.
        // ProjectName feeds Project, so it is exempted from that check.
        CreateMap<UpdateGbjlMemberDto, GbjlMember>(MemberList.Source)   //UpMember主要传入参数
            .ForMember(_ => _.Project, opts => opts.MapFrom(s => s.ProjectName))
            .ForSourceMember(_ => _.ProjectName, opts => opts.DoNotValidate());  //不映射ProjectName

        //GbjlDailyRecord - 主要用于实体碰撞前的Mapper
        CreateMap<GbjlDailyRecord, GbjlDailyRecordDto>();
        CreateMap<GbjlDailyRecord, GbjlDailyRecordEto>();

        // TenantId is not filled by this map and keeps whatever value the Eto already has.
        CreateMap<GbjlDailyRecordDto, GbjlDailyRecordEto>()
          .ForMember(_ => _.TenantId, opts => opts.Ignore());

        // Create and update DTOs are checked against their own members, so adding a DTO field
        // without a matching entity member fails validation.
        CreateMap<CreateGbjlDailyRecordDto, GbjlDailyRecord>(MemberList.Source);
        CreateMap<UpdateGbjlDailyRecordDto, GbjlDailyRecord>(MemberList.Source);
        //GbjlPositionRecord -----------------
        CreateMap<CreateGbjlPositionRecordDto, GbjlPositionRecord>(MemberList.Source);
        //GbjlPositionRecordDto 已实现show页面的返回格式
        CreateMap<GbjlPositionRecord, GbjlPositionRecordDto>();

        //GbjlPositionRecordEto 已实现show页面的返回格式
        CreateMap<GbjlPositionRecord, GbjlPositionRecordEto>()
          .ForMember(_ => _.TenantId, opts => opts.Ignore())
          .ForMember(_ => _.MemberId, opts => opts.Ignore());
        //GbjlPositionRecord

        //GbjlProject
        CreateMap<GbjlProject, GbjlProjectDto>();

        CreateMap<CreateGbjlProjectDto, GbjlProject>(MemberList.Source);
        CreateMap<UpdateGbjlProjectDto, GbjlProject>(MemberList.Source);
        //GbjlProject
        //GbjlSection
        CreateMap<GbjlSection, GbjlSectionDto>();

        CreateMap<CreateGbjlSectionDto, GbjlSection>(MemberList.Source);
        CreateMap<UpdateGbjlSectionDto, GbjlSection>(MemberList.Source);
        //GbjlSection
        //GbjlDepartment
        CreateMap<GbjlDepartment, GbjlDepartmentDto>();

        CreateMap<CreateGbjlDepartmentDto, GbjlDepartment>(MemberList.Source);
        CreateMap<UpdateGbjlDepartmentDto, GbjlDepartment>(MemberList.Source);
        //GbjlDepartment
        //GbjlJob
        CreateMap<GbjlJob, GbjlJobDto>();

        CreateMap<CreateGbjlJobDto, GbjlJob>(MemberList.Source);
        CreateMap<UpdateGbjlJobDto, GbjlJob>(MemberList.Source);
        //GbjlJob
        //GbjlRoad
        CreateMap<GbjlRoad, GbjlRoadDto>();

        CreateMap<CreateGbjlRoadDto, GbjlRoad>(MemberList.Source);
        CreateMap<UpdateGbjlRoadDto, GbjlRoad>(MemberList.Source);
        // Data and Data2 are built by ConvertToPositionList, each from the road's route text of that name.
        CreateMap<GbjlRoad, GbjlRoadPositionDto>()
          .ForMember(_ => _.Data, ConfigureRoadData)
          .ForMember(_ => _.Data2, ConfigureRoadData2);
        //GbjlRoad
        //GbjlTunnel
        CreateMap<GbjlTunnel, GbjlTunnelDto>();

        CreateMap<CreateGbjlTunnelDto, GbjlTunnel>(MemberList.Source);
        CreateMap<UpdateGbjlTunnelDto, GbjlTunnel>(MemberList.Source);
        //GbjlTunnel

        //GbjlWeixinMember
        CreateMap<GbjlWeixinMember, GbjlWeixinMemberDto>();

        CreateMap<CreateGbjlWeixinMemberDto, GbjlWeixinMember>(MemberList.Source);
        CreateMap<UpdateGbjlWeixinMemberDto, GbjlWeixinMember>(MemberList.Source);
        //GbjlWeixinMember

        //GbjlMessageRecord
        CreateMap<GbjlMessageRecord, GbjlMessageRecordDto>();

        CreateMap<CreateGbjlMessageRecordDto, GbjlMessageRecord>(MemberList.Source);
        CreateMap<UpdateGbjlMessageRecordDto, GbjlMessageRecord>(MemberList.Source);
        //GbjlMessageRecord
    }

    List<GbjlRoadPositionItemDto> ConvertToPositionList(string data)
    {
        // Null or empty route text maps to an empty list, never null.
        if (string.IsNullOrEmpty(data))
        {
            return new List<GbjlRoadPositionItemDto>();
        }
        var result = new List<GbjlRoadPositionItemDto>();
        // "\n\r" and "\r\n" both become "\n" before splitting. Blank lines, a trailing break
        // among them, are dropped, so the last entry is the last line that holds a point.
        var dataArr = data.Replace("\n\r", "\n").Replace("\r\n", "\n").Split('\n', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        for (var i = 0; i < dataArr.Length; i++)
        {
            var rDataArr = dataArr[i].Split(',');
            //通过变量，事件转换为百米数：c.split(',') -> c[0]  对应 k: 0 (百米桩号数)  c[1]: 纬度 c[2] Lng:经度
            var kStr = "";
            // Only digits and '.' are kept from the first field, so a stake such as "K12+300"
            // becomes "12300" and K is 12300.
            foreach (var it in rDataArr[0])
            {
                if (_numberAndPointArr.Contains(it))
                {
                    kStr += it;
                }
            }
            // A first field with no digits gives K = 0 rather than a parse failure.
            double k = string.IsNullOrEmpty(kStr) ? 0 : Convert.ToDouble(kStr);
            // Thinning keeps the first line, the last line, and any line whose K, rounded to an
            // integer, is a multiple of 10. For example, 12300 is kept and 12305 is dropped.
            // Convert.ToInt32 rounds halves to even, so 12.5 counts as 12.
            if (i == 0 || i == dataArr.Length - 1 || (Convert.ToInt32(k) % 10 == 0))
            {
                // Each kept line needs at least three comma fields. Field 1 is latitude and field
                // 2 is longitude; Pos is [longitude, latitude], as every position in this API.
                result.Add(new GbjlRoadPositionItemDto()
                {
                    K = k,
                    Pos = new double[] { Convert.ToDouble(rDataArr[2]), Convert.ToDouble(rDataArr[1]) }
                });
            }

        }
        return result;
    }

    void ConfigureRoadData(IMemberConfigurationExpression<GbjlRoad, GbjlRoadPositionDto, List<GbjlRoadPositionItemDto>> opts)
    {
        opts.MapFrom(s => ConvertToPositionList(s.Data));
    }

    void ConfigureRoadData2(IMemberConfigurationExpression<GbjlRoad, GbjlRoadPositionDto, List<GbjlRoadPositionItemDto>> opts)
    {
        opts.MapFrom(s => ConvertToPositionList(s.Data2));
    }
}
