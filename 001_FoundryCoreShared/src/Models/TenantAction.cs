using System;

namespace Foundry.Core.Shared.Models
{
    /// <summary>
    /// Tenant Action entity for the [TenantActions] entity set
    /// </summary>
    [CoreEntity("TenantActions")]
    public class TenantAction : BaseTenantEntity<Guid>
    {
    }
}
