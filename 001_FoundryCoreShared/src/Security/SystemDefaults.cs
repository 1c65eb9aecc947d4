/*
 * Gathers fixed Guid identifiers for named users and roles, together with string constants for a
 * header name, claim type names, a key id prefix and connection kinds.
 */
using System;

namespace Foundry.Core.Shared.Security
{
    public static class SystemDefaults
    {
        /// <summary>
        /// The Guid fields are static readonly because Guid values cannot be const. The string
        /// members below are const, so they are copied into the calling code at compile time, and
        /// changing one needs those callers to be rebuilt.
        /// </summary>
        public static readonly Guid SystemAdministratorUserId = new Guid("B4FC1166-FFC0-4B6D-A7C6-5DD484769A74");
        public static readonly Guid ExternalUserId = new Guid("288EE182-311C-46C8-BA4D-56E93BA06AAB");
        public static readonly Guid TenantAdministratorUserId = new Guid("5AC439E3-76C5-41CB-86B0-B99967F4263C");
        public static readonly Guid ServiceUserId = new Guid("09A86F93-400C-40FD-A789-D53E02149EA2");

        public static readonly Guid AdministratorRoleId = new Guid("A2C2335B-7842-4C5B-A1D7-CB368C6DAD2F");
        public static readonly Guid EveryoneRoleId = new Guid("B16A2FAC-FDD7-4933-9A22-E3E6E6DE29F3");
        public static readonly Guid ExternalUsersRoleId = new Guid("8A79B3FE-C605-4A8B-B112-508ABA86329A");

        public const string XForwardedForHeader = "X-Forwarded-For";
        public const string JwtClaimTypeTenantId = "TenantId";
        public const string JwtClaimTypeImpersonatedTenantId = "ImpersonatedTenantId";
        public const string JwtClaimTypeSessionId = "SessionId";
        public const string JwtCertificateKidPrefix = "CertificateId|";

        public const string AnyConnection = "any";
        public const string WorkspaceConnection = "workspace";
        public const string ExternalWorkspaceConnection = "externalworkspace";
        public const string ExternalConnection = "external";
    }
}
