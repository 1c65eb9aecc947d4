using System;
using System.Globalization;

namespace Foundry.Shared.Licensing
{
    /// <summary>
    /// Licensing functions.
    /// </summary>
    public static class LicenseUtils
    {
        /// <summary>
        /// Platform licensing application id.
        /// </summary>
        public const string PlatformApplicationId = "Platform";

        /// <summary>
        /// Old Platform licensing application id.
        /// </summary>
        public const string OldPlatformApplicationId = "FenneLio One Platform";

        /// <summary>
        /// Old Platform licensing backup application id.
        /// </summary>
        public const string OldPlatformLicenseBackupApplicationId = "FenneLio One Platform (license backup)";

        /// <summary>
        /// Platform latest version.
        /// </summary>
        public static readonly LicensedProductVersion PlatformApplicationCurrentVersion = new LicensedProductVersion
        {
            MajorVersion = ProductInfo.ProductVersionMajor,
            MinorVersion = ProductInfo.ProductVersionMinor,
            Tail = string.Format(CultureInfo.InvariantCulture, "{0}.{1}.{2} {3}", ProductInfo.ProductVersionServicePack, ProductInfo.ProductVersionPatch, ProductInfo.BuildId, ProductInfo.ProductVersionTag)
        };

        /// <summary>
        /// Development licensing module Id.
        /// </summary>
        public const string DevelopmentModuleId = "Development";

        /// <summary>
        /// Product Home directory attribute key.
        /// </summary>
        public const string ProductHomeDirectory = "home";

        /// <summary>
        /// Product Name attribute key.
        /// </summary>
        public const string ProductName = "name";

        /// <summary>
        /// Package version property name.
        /// </summary>
        public const string PackageVersionPropertyName = "Package Version";

        /// <summary>
        /// Custom installation property name.
        /// </summary>
        public const string IsCustomInstallationPropertyName = "Custom Installation";

        /// <summary>
        /// System provider Id.
        /// </summary>
        public static readonly Guid SystemProviderId = Guid.Parse("A7749633-C85D-4977-8C2E-71790C50F06D");
    }
}
