namespace Foundry.Shared
{
  using System;
  using System.Collections.Generic;
  using System.Globalization;
  using System.IO;
  using System.Linq;
  using System.Reflection;

  /// <summary>
  /// Provides a class that is set by the product build and provides
  /// simple access to the information as a set of static properties.
  /// </summary>
  internal static class ProductInfo
  {
    /// <summary>
    /// The simple product name and details.
    /// </summary>
    internal static string ProductName { get { return _parsedProperties["HJ_PRODUCT_NAME"]; } }

    /// <summary>
    /// The product name and the major and minor numbers.
    /// </summary>
    internal static string ProductNameVersion { get { return _parsedProperties["HJ_PRODUCT_NAME_VERSION"]; } }

    /// <summary>
    /// The product name for informational use.
    /// </summary>
    internal static string ProductNameInformational { get { return _parsedProperties["HJ_PRODUCT_NAME_INFORMATIONAL"]; } }

    /// <summary>
    /// The general version number.
    /// </summary>
    internal static string ProductVersion { get { return _parsedProperties["HJ_PRODUCT_VERSION"]; } }

    /// <summary>
    /// The general product version number and the build.
    /// </summary>
    internal static string ProductVersionInformational
    {
      get
      {
        // The trailing Trim removes the space left when the tag is empty, for example "2.1.345 "
        // becomes "2.1.345".
        return String.Format(CultureInfo.InvariantCulture,
                             "{0}.{1} {2}", ProductVersion, BuildId, ProductVersionTag).Trim();
      }
    }

    /// <summary>
    /// The product major version.
    /// </summary>
    internal static int ProductVersionMajor { get { return int.Parse(_parsedProperties["HJ_VERSION_MAJOR"], CultureInfo.InvariantCulture); } }

    /// <summary>
    /// The product minor value.
    /// </summary>
    internal static int ProductVersionMinor { get { return int.Parse(_parsedProperties["HJ_VERSION_MINOR"], CultureInfo.InvariantCulture); } }

    /// <summary>
    /// The main service pack value.
    /// </summary>
    internal static int ProductVersionServicePack { get { return int.Parse(_parsedProperties["HJ_VERSION_SERVICEPACK"], CultureInfo.InvariantCulture); } }

    /// <summary>
    /// The product patch value.
    /// </summary>
    internal static int ProductVersionPatch { get { return int.Parse(_parsedProperties["HJ_VERSION_PATCH"], CultureInfo.InvariantCulture); } }

    /// <summary>
    /// A version tag value.
    /// </summary>
    internal static string ProductVersionTag { get { return _parsedProperties["HJ_VERSION_TAG"]; } }

    /// <summary>
    /// The complete build version.
    /// </summary>
    internal static string BuildVersion { get { return _parsedProperties["HJ_BUILD_VERSION"]; } }

    /// <summary>
    /// The build number.
    /// </summary>
    internal static string BuildId { get { return _parsedProperties["HJ_BUILD_ID"]; } }

    /// <summary>
    /// The nuget package version.
    /// </summary>
    internal static string NugetVersion { get { return _parsedProperties["HJ_NUGET_VERSION"]; } }

    /// <summary>
    /// All of the details as text.
    /// </summary>
    internal static string AllDetails { get { return _productInfoText; } }

    private static string GetProductInfoText()
    {
      var assembly = typeof(ProductInfo).Assembly;

      // The first resource whose name ends with "productInfo.txt" in any case wins, whatever
      // namespace prefix the build gave it.
      var item = assembly.GetManifestResourceNames()
                        .Where(name => name.EndsWith("productInfo.txt", StringComparison.OrdinalIgnoreCase))
                        .FirstOrDefault();

      // With no embedded resource the text is empty, so AllDetails returns an empty string.
      if (string.IsNullOrEmpty(item))
        return string.Empty;

      using (var sr = new StreamReader(assembly.GetManifestResourceStream(item)))
      {
        return sr.ReadToEnd();
      }
    }

    private static Dictionary<string, string> SetProductBuildInfo(string productInfo)
    {
      // Keys are matched case-insensitively, so "hj_build_id" in the file satisfies the
      // "HJ_BUILD_ID" lookup.
      var dict = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

      using (var reader = new StringReader(productInfo))
      {
        var line = reader.ReadLine();

        while (line != null)
        {
          // Any line without '=' is skipped, which is how comment and blank lines drop out of the
          // parse.
          if (line.Contains("=")) //lets ignore comments
          {
            // Only the first '=' separates key from value, so "A=b=c" stores key "A" with value
            // "b=c"; keys are neither trimmed nor deduplicated, and a later line overwrites an
            // earlier one.
            var row = line.Split('=');

            if (row.Length >= 2)
              dict[row[0]] = string.Join("=", row.Skip(1));
          }

          line = reader.ReadLine();
        }
      }

      return dict;
    }

    /// <summary>
    /// Static field initializers run in textual order, so this must stay above _parsedProperties,
    /// which reads it; swapping them would parse a null string.
    /// </summary>
    private static readonly string _productInfoText = GetProductInfoText();

    /// <summary>
    /// Every property indexes this dictionary directly, so a key missing from the resource throws
    /// KeyNotFoundException; with no resource at all it is empty and every property throws.
    /// </summary>
    private static readonly Dictionary<string, string> _parsedProperties = SetProductBuildInfo(_productInfoText);
  }
}
