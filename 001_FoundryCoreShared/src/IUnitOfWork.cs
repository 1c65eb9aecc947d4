using System;
using Foundry.Core.Shared.Models;

namespace Foundry.Core.Shared
{
    /// <summary>
    /// Unit of work - the object representing a logical session which manages multiple repositories that must participate in single transaction
    /// </summary>
    public interface IUnitOfWork
    {
        /// <summary>
        /// Creates the repository for generic type of entity
        /// </summary>
        /// <typeparam name="TEntity">Entity type</typeparam>
        /// <typeparam name="TEntityRepository">Entity repository type</typeparam>
        /// <param name="apiVersion">Entity repository API version</param>
        /// <param name="tenantId">The tenant identifier that the returned repository should be constrained to work with</param>
        /// <returns>Entity repository instance</returns>
        TEntityRepository CreatEntityRepository<TEntity, TEntityKey, TEntityRepository>(int apiVersion, string tenantId) where TEntity : class, ICoreEntity<TEntityKey>, new() where TEntityRepository : ICoreEntityRepository<TEntity, TEntityKey>;

        /// <summary>
        /// EMail of the logged in (authorized) user
        /// </summary>
        string AuthorizedUserEmail { get; set; }
    }
}

namespace Foundry.Core.Shared.Models
{
    /// <summary>
    /// Entity events that enables the entity to track its persistence lifecycle
    /// </summary>
    public interface ICoreEntityBase
    {
        /// <summary>
        /// Gets or sets the code library entry date created.
        /// </summary>
        /// <value>The date created.</value>
        DateTime? DateCreated { get; set; }
        /// <summary>
        /// Gets or sets the User that created this asset.
        /// </summary>
        /// <value>The user created.</value>
        string UserCreated { get; set; }
        /// <summary>
        /// Gets or sets the code library modification date.
        /// </summary>
        /// <value>The date modified.</value>
        DateTime? DateModified { get; set; }
        /// <summary>
        /// Gets or sets the User that modified this asset.
        /// </summary>
        /// <value>The user modified.</value>
        string UserModified { get; set; }
    }

    /// <summary>
    /// Database Entity that should be tracked for changes and so can be reacted to persistence operations because it is directly mapped to the database
    /// </summary>
    /// <typeparam name="TEntityKey">Type of the entity key</typeparam>
    /// <remarks>
    /// Care must be taken with this type as it indicates it can be seen in the database under DTO naming conventions
    /// </remarks>
    public interface ICoreEntity<TEntityKey> : ICoreEntityBase
    {
        /// <summary>
        /// Unique identifier of the entity
        /// </summary>
        TEntityKey Id { get; set; }
    }

    /// <summary>
    /// Database Entity that should be tracked for changes and also belongs to a particular tenant
    /// </summary>
    /// <typeparam name="TEntityKey">Type of the entity key</typeparam>
    /// <remarks>
    /// Care must be taken with this type as it indicates it can be seen in the database under DTO naming conventions
    /// </remarks>
    public interface ICoreTenantEntity<TEntityKey> : ICoreEntity<TEntityKey>
    {
        /// <summary>
        /// Tenant identifier
        /// </summary>
        string TenantId { get; set; }
    }
}
