using System;
using System.Linq;
using System.Security.Authentication;
using Talnetia.Platform.Security.Authentication;
using Foundry.Shared;
using Microsoft.AspNetCore.Http;

namespace Foundry.Core.Shared.Security
{
    /// <summary>
    /// Security helper class that manage security tasks
    /// </summary>
    public static class AuthorizationUtils
    {
        /// <summary>
        /// Parse string that could be updated after sign out
        /// It is possible that this element will be update to  "null"
        /// We have 2 known options: null object and string null-
        /// </summary>
        public static AuthenticationTicket ParseAuthenticationTicket(string source)
        {
            // A signed-out client may send the literal text "null" instead of an empty header, so
            // both mean no ticket.
            if (string.IsNullOrEmpty(source) || source == "null")
                return null;

            try
            {
                // The prefix check ignores case; the 7 skipped characters are the length of "base64:".
                if (source.StartsWith("base64:", StringComparison.OrdinalIgnoreCase))
                    source = System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(source.Substring(7)));

                // Data-contract XML is tried first, then JSON; any failure in both ends in the
                // same AuthenticationException, so the original cause is not kept.
                if (CoreUtils.DeserializeDataContractObject(typeof(AuthenticationTicket), source) is AuthenticationTicket ret)
                    return ret;
                else
                    throw new AuthenticationException("Cannot deserialize [AuthenticationTicket].");
            }
            catch
            {
                try
                {
                    if (CoreUtils.DeserializeJsonDataContractObject(typeof(AuthenticationTicket), source) is AuthenticationTicket ret)
                        return ret;
                    else
                        throw new AuthenticationException("Cannot deserialize [AuthenticationTicket].");
                }
                catch
                {
                    throw new AuthenticationException("Cannot deserialize [AuthenticationTicket].");
                }
            }
        }
        public static AuthenticationTicket ExtractAuthenticationTicket(HttpContext httpContext)
        {
            if (httpContext?.Request == null) return null;
            // Only the first AuthenticationTicket header value is used; any others are ignored.
            var tickets = httpContext.Request.Headers["AuthenticationTicket"];
            if (tickets.Count == 0) return null;
            var source = tickets.FirstOrDefault();
            return ParseAuthenticationTicket(source);
        }

        /// <summary>
        /// Takes an impersonated tenant id, a base tenant id and it's administrator status and throws exceptions or returns the tenantid to apply at run time
        /// </summary>
        /// <param name="impersonatedTenantId">This is the [Name] of the [Client] that a user wants to impersonate</param>
        /// <param name="userTenantId">This is the [Name] of the [Client] to which the currently logged in user belongs</param>
        /// <param name="isUserAdministrator">is the logged in user an adminstrator</param>
        /// <returns></returns>
        public static string CalculateTenantId(string impersonatedTenantId, string userTenantId, bool isUserAdministrator)
        {
            // A null user tenant is treated as empty, which marks a global user.
            userTenantId = userTenantId ?? string.Empty;
            // Asking for one's own tenant, or for none, needs no rights and returns the user's
            // tenant.
            if (impersonatedTenantId == null || impersonatedTenantId == userTenantId)
                return userTenantId;

            if (!isUserAdministrator)
                throw new AuthenticationException("Only administrators can impersonate tenants.");

            // Only an administrator with an empty tenant may act for another tenant; an
            // administrator of a named tenant is refused below.
            if (userTenantId.Length == 0)
                return impersonatedTenantId;

            throw new AuthenticationException("Non global administrators cannot impersonate tenants.");
        }
    }
}
