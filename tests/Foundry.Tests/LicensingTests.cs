/*
 * Tests LicensedProductVersion parsing, copying, formatting and comparison, and the platform
 * version that LicenseUtils reports.
 */
using Foundry.Shared.Licensing;
using Xunit;

namespace Foundry.Tests
{
    public class LicensingTests
    {
        [Fact]
        public void PlatformVersionComesFromTheEmbeddedProductInformation()
        {
            var version = LicenseUtils.PlatformApplicationCurrentVersion;

            Assert.Equal(1, version.MajorVersion);
            Assert.Equal(0, version.MinorVersion);
            // Tail holds everything after the second dot, including the trailing space. ToString
            // joins major, minor and Tail with dots, so 1, 0 and "0.0.0 " give "1.0.0.0.0 ".
            Assert.Equal("0.0.0 ", version.Tail);
            Assert.Equal("1.0.0.0.0 ", version.ToString());
        }

        [Theory]
        [InlineData("2.5.1.100 beta", 2, 5, "1.100 beta", "2.5.1.100 beta")]
        [InlineData("3", 3, 0, null, "3.0")]
        [InlineData("x.7", 0, 7, null, "0.7")]
        [InlineData("", 0, 0, null, "0.0")]
        public void VersionTextIsParsedAndCopied(string text, int major, int minor, string tail, string expected)
        {
            // The copy constructor must keep every parsed field. Missing or non-numeric parts
            // become 0 and leave Tail null, and ToString then prints only "major.minor".
            var copy = new LicensedProductVersion(new LicensedProductVersion(text));

            Assert.Equal(major, copy.MajorVersion);
            Assert.Equal(minor, copy.MinorVersion);
            Assert.Equal(tail, copy.Tail);
            Assert.Equal(expected, copy.ToString());
        }

        [Theory]
        [InlineData("1.2", "1.10", -1)]
        [InlineData("2.0", "1.9", 1)]
        [InlineData("1.2.0", "1.2", 1)]
        [InlineData("1.2", "1.2.0", -1)]
        [InlineData("1.0", "1.0", 0)]
        [InlineData(null, "", 0)]
        public void VersionsCompareNumberByNumber(string version1, string version2, int expected)
        {
            // Parts are compared as numbers, so 2 is less than 10. A longer version ranks higher
            // even when its extra part is 0, and null equals empty.
            Assert.Equal(expected, LicensedProductVersion.CompareVersions(version1, version2));
        }
    }
}
