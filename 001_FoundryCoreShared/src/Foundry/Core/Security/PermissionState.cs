namespace Foundry.Core.Security
{
    /// <summary>
    /// Enumeration of permission states
    /// </summary>
    public enum PermissionState
    {
        /// <summary>
        /// The Inherited state
        /// </summary>
        Inherit = 0,
        /// <summary>
        /// The Denied state
        /// </summary>
        Deny = 1,
        /// <summary>
        /// The Allowed state
        /// </summary>
        Allow = 2
    }
}
