using System.Linq;
using System.Threading.Tasks;
using Foundry.Core.Shared.Models;
using Microsoft.AspNet.OData;

namespace Foundry.Core.Shared
{
    /// <summary>
    /// Generic repository interface which can load and persist data types implementing ICoreEntity
    /// </summary>
    /// <typeparam name="TEntity">Database object type</typeparam>
    public interface ICoreEntityRepository<TEntity, in TEntityKey> where TEntity : class, ICoreEntity<TEntityKey>, new()
    {
        /// <summary>
        /// Gets the API version of this repository.
        /// </summary>
        /// <value>The API version.</value>
        int ApiVersion { get; }
        /// <summary>
        /// Creates the query.
        /// </summary>
        /// <returns>IQueryable&lt;TEntity&gt;.</returns>
        IQueryable<TEntity> CreateQuery();
        /// <summary>
        /// Gets the by identifier.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <returns>Task&lt;TEntity&gt;.</returns>
        Task<TEntity> GetById(TEntityKey id);
        /// <summary>
        /// Creates the specified entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <returns>Task&lt;TEntity&gt;.</returns>
        Task<TEntity> Create(TEntity entity);
        /// <summary>
        /// Updates the specified entity.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <returns>Task&lt;TEntity&gt;.</returns>
        Task<TEntity> Update(TEntity entity);
        /// <summary>
        /// Patches the specified id.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="patch">The patch.</param>
        /// <returns>Task&lt;TEntity&gt;.</returns>
        Task<TEntity> Patch(TEntityKey id, Delta<TEntity> patch);
        /// <summary>
        /// Deletes the specified id.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <returns>Task.</returns>
        Task Delete(TEntityKey id);
    }

    /// <summary>
    /// Similar to ICoreEntityRepository but with the ability to work with entities with knowledge of their tenants - should be for multitenant systems
    /// </summary>
    /// <typeparam name="TEntity">Database entity type</typeparam>
    /// <typeparam name="TEntityKey">Type of the entity key</typeparam>
    public interface ICoreTenantEntityRepository<TEntity, in TEntityKey> : ICoreEntityRepository<TEntity, TEntityKey> where TEntity : class, ICoreTenantEntity<TEntityKey>, new()
    {
        /// <summary>
        /// Gets the tenant identifier.
        /// </summary>
        /// <value>The tenant identifier.</value>
        string TenantId { get; }
        /// <summary>
        /// Gets a value indicating whether [inheritance allowed].
        /// </summary>
        /// <value><c>true</c> if [inheritance allowed]; otherwise, <c>false</c>.</value>
        bool InheritanceAllowed { get; }
        /// <summary>
        /// Creates the tenant query.
        /// </summary>
        /// <returns>IQueryable&lt;TEntity&gt;.</returns>
        IQueryable<TEntity> CreateTenantQuery();
    }
}
