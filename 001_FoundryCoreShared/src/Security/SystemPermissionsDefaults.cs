/*
 * Provides fixed Guid identifiers, one per named permission, as static readonly fields of a static
 * class, so they can be referred to by name instead of by literal.
 */
using System;

namespace Foundry.Core.Shared.Security
{
    /// <summary>
    /// Guid is a struct, so reading a field hands out a copy, and callers cannot change the stored
    /// value through it.
    /// </summary>
    public static class SystemPermissionsDefaults
    {
        /// <summary>
        /// Every string is parsed by the Guid constructor, which throws FormatException for a
        /// malformed literal; that would make the type initializer fail on first use of the class.
        /// </summary>
        public static readonly Guid AdvancedFiltering = new Guid("50932AC4-8AAF-4B05-9BA2-B5815191CBEB");
        public static readonly Guid EditAdvancedFilters = new Guid("150F94D4-A078-40E2-9176-C3F252E1FB6A");
        public static readonly Guid ModifyScreenLayout = new Guid("C7D95036-197D-4120-BFA3-A69B73ED52F3");
        public static readonly Guid EditQueryFilters = new Guid("5BB823FD-B944-4327-A2D0-B7FF3A2BA9A7");
        public static readonly Guid EditQueryFiltersSets = new Guid("93D87D7F-824C-49D5-964D-768C33C06B83");
        public static readonly Guid ConfigureAlertSubscriptions = new Guid("17CF02A7-B2FA-4D3F-B427-3FDFFFC19541");
        public static readonly Guid ConfigureAlertSubscriptionTemplates = new Guid("DE5A7BC6-DC44-4EEE-8283-35EA8911B469");
        public static readonly Guid ConfigureAlertSubscriptionQuery = new Guid("7810F53E-9551-4436-8BEE-6C74687DAAEA");
        public static readonly Guid ModifyWorkspace = new Guid("D0A4D62F-A447-4DEA-BBD9-D3F5431BED8F");
        public static readonly Guid ModifyCustomPermissions = new Guid("070D30D4-23D1-4CC9-B82E-747914B02CD7");
        public static readonly Guid ConfigureUIPreferences = new Guid("5F134BBA-5037-47FD-BE21-ECD745652E2B");
        public static readonly Guid ConfigureUIPreferencesInheritedFromRole = new Guid("6CF255DA-8DA9-4A02-B6B7-B7FBCD1D5106");
        public static readonly Guid ConfigureClaimsInheritedFromRole = new Guid("3F1F79A3-3F9F-4B93-AF37-BC97B25A4F77");
        public static readonly Guid CreateWorkspaceScreenLink = new Guid("90F84B2B-8C7A-4DE0-B2A9-02FE8C9D68E7");
        public static readonly Guid AddDockWindows = new Guid("6CB6F835-0154-4E22-BE53-CD5580F3B0E7");
        public static readonly Guid CloseDockWindows = new Guid("90A9AE90-D872-473A-86FE-A2AF7763DD4C");
        public static readonly Guid AccessWorkspaceFullApplicationMenu = new Guid("20FF9025-C340-4B28-BA59-DCE33551CAFA");
        public static readonly Guid CustomizeWorkspaceApplicationMenu = new Guid("74BEA75E-D0ED-4FF1-B797-0922A1917A22");
    }
}
