/*
 * Links a string id to a member: create supplies the id itself, while update can change only
 * MemberId.
 */
using System;
using Volo.Abp.Application.Dtos;

namespace Zalvotia.Ics.Gbjl.Infos.Dtos;

public class GbjlWeixinMemberDto : EntityDto<string>
{
    public Guid MemberId { get; set; }
}

public class CreateGbjlWeixinMemberDto
{
    public string Id { get; set; } = "";
    public Guid MemberId { get; set; }
}

public class UpdateGbjlWeixinMemberDto
{
    public Guid MemberId { get; set; }
}
