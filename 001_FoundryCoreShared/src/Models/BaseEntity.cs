using System;
using System.ComponentModel.DataAnnotations;

namespace Foundry.Core.Shared.Models
{
    /// <summary>
    /// Base class for all database objects implementing ICoreEntity
    /// </summary>
    public class BaseEntity<TEntityKey> : ICoreEntity<TEntityKey>
    {
        /// <summary>
        /// Unique identifier 
        /// </summary>
        [Key]
        [Required]
        public TEntityKey Id { get; set; }
        /// <summary>
        /// The date and time when the record was created.
        /// </summary>
        public DateTime? DateCreated { get; set; }
        /// <summary>
        /// The identifier of the user that created the record.
        /// </summary>
        public string UserCreated { get; set; }
        /// <summary>
        /// The date and time when the record was last modified.
        /// </summary>
        public DateTime? DateModified { get; set; }
        /// <summary>
        /// The identifier of the user that last modified the record.
        /// </summary>
        public string UserModified { get; set; }
    }

    /// <summary>
    /// Base class for all database objects implementing ICoreTenantEntity
    /// </summary>
    public class BaseTenantEntity<TEntityKey> : BaseEntity<TEntityKey>, ICoreTenantEntity<TEntityKey>
    {
        /// <summary>
        /// Tenant identifier
        /// This is a guaranteed non-null value (this property is not null and we guarantee this programmatically in entity framework)
        /// It has been decorated with the requiredAttribute because OData looks for this type of decoration to ensure that entity is valid
        /// </summary>
        [Required(AllowEmptyStrings = true)]
        [MaxLength(255)]
        public string TenantId { get; set; }
    }
}
