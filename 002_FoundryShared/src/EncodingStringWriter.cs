namespace Foundry.Shared
{
  using System.IO;
  using System.Text;

  /// <summary>
  /// Overriden version of StringWriter to provide better control over the output.
  /// </summary>
  public class EncodingStringWriter : StringWriter
  {
    /// <summary>
    /// Overridden for the local base class.
    /// </summary>
    public override Encoding Encoding { get; }

    /// <summary>
    /// The culture only affects how numbers and dates are formatted into the text; the overridden
    /// Encoding is what XML writers read to choose the declared encoding.
    /// </summary>
    public EncodingStringWriter(StringBuilder source, Encoding encoding) : base(source, System.Globalization.CultureInfo.CurrentCulture)
    {
      // Returning UTF-8 here makes XML written through this writer declare encoding="utf-8"
      // instead of the UTF-16 a plain StringWriter reports.
      Encoding = encoding;
    }
  }
}
