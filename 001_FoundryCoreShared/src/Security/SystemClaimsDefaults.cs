/*
 * Holds fixed Guid identifiers, one per named claim, in static readonly fields, so code across the
 * program can refer to the same values by name.
 */
using System;

namespace Foundry.Core.Shared.Security
{
    /// <summary>
    /// The fields are static readonly rather than const because C# allows no Guid constants. The
    /// values are built once, when the class is initialized.
    /// </summary>
    public static class SystemClaimsDefaults
    {
        /// <summary>
        /// The Guid strings are parsed exactly as written. Changing one gives a different
        /// identifier, so anything compared against the old value no longer matches it.
        /// </summary>
        public static readonly Guid PasswordPolicyMinimumCharacters = new Guid("9DDEB468-A0AA-44C2-9A62-CF2B128758B2");
        public static readonly Guid PasswordPolicyMinimumUppercaseCharacters = new Guid("D34BC2C7-7DF7-4319-B96C-25436E8CE7DD");
        public static readonly Guid PasswordPolicyMinimumLowercaseCharacters = new Guid("F4A8EE94-B93E-412B-8B15-2EBFF3EB7B09");
        public static readonly Guid PasswordPolicyMinimumSpecialCharacters = new Guid("4C9FE481-8D21-49E1-A923-033C73EC0555");
        public static readonly Guid PasswordPolicyMinimumDigits = new Guid("3E60FE64-FD94-4BCE-88B6-B08B4BA042AC");
        public static readonly Guid PasswordPolicyShouldNotContainName = new Guid("D0E6D73A-6096-4DE7-9E2A-8F19F3BC6834");
        public static readonly Guid PasswordPolicyCannotUseLastPasswords = new Guid("007C0AE5-1110-4DDC-B8D3-48C9A206EEFC");
        public static readonly Guid PasswordPolicyPasswordExpirationDays = new Guid("3B0F9D9C-5713-407D-B54C-868A8DB8064A");
        public static readonly Guid AutoExpandUDFPanel = new Guid("179ACC8E-2C59-4A0A-94C7-9D99319CF384");
        public static readonly Guid AllowEmailHtml = new Guid("CAD5C9EE-E6C2-4D32-8993-4AF0178D587B");
        public static readonly Guid CondensedView = new Guid("DEE110CC-249F-4C11-A146-CF5BD2EDDFB5");
        public static readonly Guid AutoHideNavigationPanel = new Guid("1512FB54-9BBB-4C57-9124-C1940C9E7128");
        public static readonly Guid ExternalId = new Guid("9E4C40D3-087B-4224-8446-4EDADEC2397B");
        public static readonly Guid AccountLockoutThreshold = new Guid("2A8C9221-AA32-4FDB-B8B7-20A8ADCB751E");
        public static readonly Guid AccountLockoutDuration = new Guid("D39DF8B2-D5CD-4E02-B2F1-7628B3821AD0");
        public static readonly Guid AccountLockoutResetCounterAfter = new Guid("7B3D3D3F-D738-4C74-998E-74AF00686069");
    }
}
