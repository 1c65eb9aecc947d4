using System;
using Foundry.Core.Security;

namespace Foundry.Core.Shared.Models
{
    /// <summary>
    /// User object.
    /// </summary>
    public interface IUser
    {
        /// <summary>
        /// Gets the tenant id.
        /// </summary>
        /// <value>The tenant id.</value>
        string TenantId { get; set; }
        
        /// <summary>
        /// Gets the id.
        /// </summary>
        /// <value>The id.</value>
        Guid Id { get; set; }

        /// <summary>
        /// Gets the login name.
        /// </summary>
        /// <value>The user identifier.</value>
        string LogOnName { get; set; }

        /// <summary>
        /// Gets if the user is enabled.
        /// </summary>
        /// <value>The enabled value.</value>
        bool IsEnabled { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is a system user.
        /// </summary>
        /// <value><c>true</c> if this instance is system; otherwise, <c>false</c>.</value>
        bool IsSystem { get; set; }

        /// <summary>
        /// Gets the inherited user ID.
        /// </summary>
        /// <value>The inherited user id.</value>
        Guid? InheritUserId { get; set; }

        /// <summary>
        /// Gets the default role ID.
        /// </summary>
        /// <value>The default role ID.</value>
        Guid? DefaultRoleId { get; set; }

        /// <summary>
        /// Gets or sets the user's first name.
        /// </summary>
        /// <value>The first name.</value>
        string FirstName { get; set; }

        /// <summary>
        /// Gets or sets the user's last name.
        /// </summary>
        /// <value>The last name.</value>
        string LastName { get; set; }

        /// <summary>
        /// Gets or sets the email address.
        /// </summary>
        /// <value>The email address.</value>
        string Email { get; set; }

        /// <summary>
        /// Gets if this instance is an administrator.
        /// </summary>
        /// <value><c>true</c> if this instance is an administrator; otherwise, <c>false</c>.</value>
        bool IsAdministrator { get; }

        /// <summary>
        /// Gets the system user identifier.
        /// </summary>
        /// <value>The system user identifier.</value>
        Guid? SystemUserId { get; }

        /// <summary>
        /// Gets or sets the phone number.
        /// </summary>
        /// <value>The phone number.</value>
        string Phone { get; set; }

        /// <summary>
        /// Gets or sets the culture identifier.
        /// </summary>
        /// <value>The culture identifier.</value>
        string CultureId { get; set; }

        /// <summary>
        /// Gets or sets the language identifier.
        /// </summary>
        /// <value>The language identifier.</value>
        string LanguageId { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance should change their password on next login.
        /// </summary>
        /// <value> <c>true</c> if this instance should change their password on next login; otherwise, <c>false</c>.</value>
        bool ChangePasswordOnNextLogOn { get; set; }

        /// <summary>
        /// Gets the time zone.
        /// </summary>
        /// <value>The time zone.</value>
        string TimeZone{ get; set; }

        /// <summary>
        /// Gets whether the user is in the specified role or not.
        /// </summary>
        /// <param name="roleId">The role ID.</param>
        /// <returns><c>true</c> if this instance is in the role; otherwise, <c>false</c>.</returns>
        bool IsInRole(Guid roleId);

        /// <summary>
        /// Gets whether the user is in the specified system role or not.
        /// </summary>
        /// <param name="systemRoleId">The system role ID.</param>
        /// <returns><c>true</c> if this instance is in the system role; otherwise, <c>false</c>.</returns>
        bool IsInSystemRole(Guid systemRoleId);
        /// <summary>
        /// Calculates the permission state of a product permission.
        /// </summary>
        /// <param name="productId">The product identifier.</param>
        /// <returns>PermissionState.</returns>
        PermissionState ProductCalculatedPermission(string productId);
        /// <summary>
        /// Calculates the permission state of a module permission.
        /// </summary>
        /// <param name="productId">The product identifier.</param>
        /// <param name="moduleId">The module identifier.</param>
        /// <returns>PermissionState.</returns>
        PermissionState ModuleCalculatedPermission(string productId, string moduleId);
        /// <summary>
        /// Calculates the permission state of a custom permission.
        /// </summary>
        /// <param name="productId">The product identifier.</param>
        /// <param name="permissionTag">The permission tag.</param>
        /// <returns>PermissionState.</returns>
        PermissionState CustomPermissionCalculatedPermission(string productId, string permissionTag);
    }
}
