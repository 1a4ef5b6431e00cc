/*
 * Message entity: a text owned by a member, whose navigation loads through WithDetailsAsync, plus
 * its repository contract.
 */
using System;
using Volo.Abp.Domain.Entities;
using Volo.Abp.Domain.Repositories;
using Zalvotia.Ics.Gbjl.Infos;

namespace Zalvotia.Ics.Gbjl.Records;

public class GbjlMessageRecord : Entity<Guid>
{
    public Guid MemberId { get; set; }
    public GbjlMember? Member { get; set; }
    public string Content { get; set; } = "";
}

public interface IGbjlMessageRecordRepository : IRepository<GbjlMessageRecord, Guid>
{
}
