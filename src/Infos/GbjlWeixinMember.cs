using System;
using Volo.Abp.Domain.Entities;
using Volo.Abp.Domain.Repositories;

namespace Zalvotia.Ics.Gbjl.Infos;

// The key is the WeChat open id.
public class GbjlWeixinMember : Entity<string>
{
    public Guid MemberId { get; set; }
}

public interface IGbjlWeixinMemberRepository : IRepository<GbjlWeixinMember, string>
{
}
