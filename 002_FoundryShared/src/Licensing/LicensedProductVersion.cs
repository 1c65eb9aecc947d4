using System;
using System.Globalization;
using System.Linq;

namespace Foundry.Shared.Licensing
{
    /// <summary>
    /// Represents product version.
    /// </summary>
    public class LicensedProductVersion
    {
        /// <summary>
        /// Gets or sets major version number.
        /// </summary>
        public int MajorVersion { get; set; }

        /// <summary>
        /// Gets or sets minor version number.
        /// </summary>
        public int MinorVersion { get; set; }

        /// <summary>
        /// Gets or sets version Tail.
        /// </summary>
        public string Tail { get; set; }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="LicensedProductVersion"/> class.
        /// </summary>
        public LicensedProductVersion()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LicensedProductVersion"/> class.
        /// </summary>
        /// <param name="entity">The product version.</param>
        public LicensedProductVersion(LicensedProductVersion entity)
        {
            if (entity == null) throw new ArgumentNullException("entity");

            MajorVersion = entity.MajorVersion;
            MinorVersion = entity.MinorVersion;
            Tail = entity.Tail;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LicensedProductVersion"/> class.
        /// </summary>
        /// <param name="version">The product version.</param>
        public LicensedProductVersion(string version)
        {
            // Null or empty leaves the version at 0.0 with a null Tail.
            if (string.IsNullOrEmpty(version))
                return;

            var parts = version.Split('.');

            switch (parts.Length)
            {
                case 0:
                    break;
                case 1:
                    MajorVersion = CoreUtils.String2Int(parts[0], 0, CultureInfo.InvariantCulture);
                    break;
                case 2:
                    MajorVersion = CoreUtils.String2Int(parts[0], 0, CultureInfo.InvariantCulture);
                    MinorVersion = CoreUtils.String2Int(parts[1], 0, CultureInfo.InvariantCulture);
                    break;
                default:
                    MajorVersion = CoreUtils.String2Int(parts[0], 0, CultureInfo.InvariantCulture);
                    MinorVersion = CoreUtils.String2Int(parts[1], 0, CultureInfo.InvariantCulture);
                    if (parts.Length > 2)
                        Tail = string.Join(".", parts.Skip(2));
                    break;
            }
        }

        /// <summary>
        /// Returns a string that represents this instance.
        /// </summary>
        /// <returns>A <see cref="string" /> that represents this instance.</returns>
        public override string ToString()
        {
            // A null Tail adds no trailing dot, so "7.2" formats without a third segment.
            return MajorVersion.ToString(CultureInfo.CurrentCulture) + "." + MinorVersion.ToString(CultureInfo.CurrentCulture) + (Tail == null ? string.Empty : "." + Tail);
        }

        /// <summary>
        /// Compares version strings.
        /// </summary>
        /// <param name="version1">The version1.</param>
        /// <param name="version2">The version2.</param>
        /// <returns>
        /// <list type="number">
        ///   <item>
        ///     <term>&lt; 0</term>
        ///     <description><paramref name="version1"/> precedes <paramref name="version2"/> in the version order.</description>
        ///   </item>
        ///   <item>
        ///     <term>0</term>
        ///     <description><paramref name="version1"/> is the same version <paramref name="version2"/>.</description>
        ///   </item>
        ///   <item>
        ///     <term>&gt; 0</term>
        ///     <description><paramref name="version1"/> follows <paramref name="version2"/> in the version order.</description>
        ///   </item>
        /// </list>
        /// </returns>
        public static int CompareVersions(string version1, string version2)
        {
            // Segments are compared as integers, so "1.10" follows "1.9". A null version is
            // compared as an empty string.
            var parts1 = (version1 ?? string.Empty).Split('.');
            var parts2 = (version2 ?? string.Empty).Split('.');

            for (var i = 0; i < parts1.Length; i++)
            {
                // When the prefixes are equal, the longer version wins even if its extra segments
                // are zero: "1.2.0" vs "1.2" returns 1.
                if (parts2.Length == i)
                    return 1;

                var v1 = CoreUtils.String2Int(parts1[i], 0, CultureInfo.InvariantCulture);
                var v2 = CoreUtils.String2Int(parts2[i], 0, CultureInfo.InvariantCulture);

                if (v1 != v2)
                    return v1 > v2 ? 1 : -1;
            }

            // Every segment of version1 matched. Equal lengths mean the same version; otherwise
            // version2 is longer and follows.
            return parts1.Length == parts2.Length ? 0 : -1;
        }
    }
}
