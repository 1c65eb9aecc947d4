namespace Foundry.Shared
{
  using System;
  using System.Collections.Generic;
  using System.ComponentModel.Design;
  using System.Diagnostics;
  using System.Globalization;
  using System.IO;
  using System.IO.Compression;
  using System.Linq;
  using System.Net.NetworkInformation;
  using System.Reflection;
  using System.Runtime.CompilerServices;
  using System.Runtime.Serialization.Json;
  using System.Security.Cryptography;
  using System.Text;
  using System.Xml;
  using System.Xml.Linq;
  using System.Xml.Serialization;

  /// <summary>
  /// Provides Core Utilities services for initialization and simple data conversions.
  /// </summary>
  public static class CoreUtils
  {
    /// <summary>
    /// Convert an exception to a string.
    /// </summary>
    /// <param name="exception">The exception to convert.</param>
    /// <returns>
    /// The exception formatted as a string.
    /// </returns>
    public static string Exception2String(Exception exception)
    {
      if (exception == null)
        return "Exception: Unknown [null]";

      var s = new StringBuilder();

      try { s.Append(Environment.NewLine + "Exception:" + exception.GetType()); }
      catch { }

      try { s.Append(Environment.NewLine + "Message:" + exception.Message); }
      catch { }

      try { s.Append(Environment.NewLine + "Source:" + (exception.Source ?? "Unknown")); }
      catch { }

      try { s.Append(Environment.NewLine + "Target:" + ((exception.TargetSite == null) ? "Unknown" : exception.TargetSite.ToString())); }
      catch { }

      try { s.Append(Environment.NewLine + "Stack trace:" + (exception.StackTrace ?? "Unknown")); }
      catch { }

      var walk = exception;

      while (walk.InnerException != null)
      {
        walk = walk.InnerException;

        try { s.Append(Environment.NewLine + "Inner Exception:" + walk.GetType()); }
        catch { }

        try { s.Append(Environment.NewLine + "Message:" + walk.Message); }
        catch { }

        try { s.Append(Environment.NewLine + "Source:" + (walk.Source ?? "Unknown")); }
        catch { }

        try { s.Append(Environment.NewLine + "Target:" + ((walk.TargetSite == null) ? "Unknown" : walk.TargetSite.ToString())); }
        catch { }

        try { s.Append(Environment.NewLine + "Stack trace:" + (walk.StackTrace ?? "Unknown")); }
        catch { }
      }

      return s.ToString();
    }

    /// <summary>
    /// Super simple version of the Exception2String its for basic DB users.
    /// </summary>
    public static string SimpleException2String(Exception exception)
    {
      if (exception == null)
        return "Exception: Unknown [null]";

      var s = new StringBuilder();

      try { s.Append(Environment.NewLine + "Exception:" + exception.GetType()); }
      catch { }

      try { s.Append(Environment.NewLine + "Message:" + exception.Message); }
      catch { }

      var walk = exception;

      while (walk.InnerException != null)
      {
        walk = walk.InnerException;

        try { s.Append(Environment.NewLine + "Inner Exception:" + walk.GetType()); }
        catch { }

        try { s.Append(Environment.NewLine + "Message:" + walk.Message); }
        catch { }
      }

      return s.ToString();
    }

    /// <summary>
    /// Super simple version of the Exception2String its for basic DB users.
    /// </summary>
    public static string SimpleException2MessageString(Exception exception)
    {
      if (exception == null)
        return "Unknown [null]";

      var s = new StringBuilder();

      try { s.Append(exception.Message); }
      catch { }

      var walk = exception;

      while (walk.InnerException != null)
      {
        walk = walk.InnerException;

        try { s.Append(Environment.NewLine + walk.Message); }
        catch { }
      }

      return s.ToString();
    }

    /// <summary>
    /// Returns the message of the deepest inner exception in the chain.
    /// </summary>
    /// <param name="exception">The exception to walk.</param>
    /// <returns> The deepest inner exception message if found otherwise the message of the exception passed.</returns>
    public static string InnerException2String(Exception exception)
    {
      if (exception == null)
        return "Exception: Unknown [null]";

      var walk = exception;

      while (walk.InnerException != null)
        walk = walk.InnerException;

      return walk.Message;
    }

    /// <summary>
    /// Format a System.Diagnostics.StackTrace as a string.
    /// </summary>
    /// <param name="trace">The trace to format.</param>
    /// <returns>The formatted string.</returns>
    public static string StackTrace2String(StackTrace trace)
    {
      if (trace == null)
        throw new ArgumentNullException("trace");

      var s = new StringBuilder(Environment.NewLine + Environment.NewLine + "Stack Trace:" + Environment.NewLine);

      // Frame 0 is skipped, so the frame for the method that built the trace is not printed; a
      // trace with one frame or none yields only the header.
      for (var i = 1; i < trace.FrameCount; i++)
      {
        var frame = trace.GetFrame(i);
        var method = frame.GetMethod();
        var parameters = method.GetParameters();

        if (method.ReflectedType != null)
          s.Append("     " + method.ReflectedType.FullName + "." + method.Name + "(");

        for (int j = 0; j < parameters.Length; j++)
        {
          if (j > 0)
            s.Append(", ");

          s.Append(parameters[j].ParameterType + " " + parameters[j].Name);
        }

        s.Append(")");

        var filename = frame.GetFileName()?.Trim();

        if (string.IsNullOrEmpty(filename))
          continue;

        s.Append(Environment.NewLine + "     ----> file: " + filename);
        s.Append(" line: " + frame.GetFileLineNumber() + Environment.NewLine);
      }

      return s.ToString();
    }

    #region Data Conversions

    public static bool String2Bool(string source, bool defaultValue = false)
    {
      try
      {
        // The default applies only to null or empty input; whitespace-only text returns false.
        if (string.IsNullOrEmpty(source))
          return defaultValue;

        // Only these spellings, in any case, count as true; any other non-empty text returns
        // false, not defaultValue.
        switch (source.ToUpperInvariant())
        {
          case "1":
          case "T":
          case "TRUE":
          case "Y":
          case "YES":
          case "ON":
            return true;
        }

        return false;
      }
      catch
      {
        return false;
      }
    }

    /// <summary>
    /// Convert a string to an integer.
    /// </summary>
    /// <param name="source">The string to convert.</param>
    /// <param name="defaultValue">The default value for the conversion.</param>
    /// <param name="formatProvider">The culture info to use in the conversion.</param>
    /// <returns>The converted value or default value if conversion fails.</returns>
    public static int String2Int(string source, int defaultValue = 0, IFormatProvider formatProvider = null)
    {
      try
      {
        if (string.IsNullOrEmpty(source))
          return defaultValue;

        source = source.Trim();

        // A first character that is neither a sign nor a digit returns the default at once;
        // NumberStyles.Any would otherwise accept leading currency symbols or parentheses.
        if (!source.StartsWith("+", StringComparison.OrdinalIgnoreCase) &&
            !source.StartsWith("-", StringComparison.OrdinalIgnoreCase) &&
            !char.IsDigit(source[0]))
          return defaultValue;

        // NumberStyles.Any allows group separators and exponents, so "1,000" gives 1000; a value
        // outside the int range throws and returns the default.
        return int.Parse(source, NumberStyles.Any,
                         formatProvider ?? CultureInfo.InvariantCulture);
      }
      catch
      {
        return defaultValue;
      }
    }

    /// <summary>
    /// Convert a string to a decimal.
    /// </summary>
    /// <param name="source">The string to convert.</param>
    /// <param name="defaultValue">The default value the conversion.</param>
    /// <returns>The converted value or default value if coversion fails.</returns>
    public static decimal String2Decimal(string source, decimal defaultValue = 0)
    {
      try
      {
        // Unlike the integer versions, the text is not trimmed and a leading sign is refused, so
        // "-5" or " 5" returns the default.
        if (string.IsNullOrEmpty(source) ||
            (!char.IsDigit(source[0]) && source[0] != '.' && source[0] != ','))
          return defaultValue;

        // A leading separator gets a "0" prefix, so ".5" becomes "0.5"; under the invariant
        // culture a ',' is a group separator, so ",5" parses as 5.
        if (source[0] == '.' || source[0] == ',')
          source = "0" + source;

        return decimal.Parse(source, NumberStyles.Any,
                             CultureInfo.InvariantCulture);
      }
      catch
      {
        return defaultValue;
      }
    }

    /// <summary>
    /// Convert a string to a 64 bit integer.
    /// </summary>
    /// <param name="source">The string to convert.</param>
    /// <param name="defaultValue">The default value for the conversion.</param>
    /// <returns>The converted value or default value if conversion fails.</returns>
    public static Int64 String2Int64(string source, Int64 defaultValue = 0)
    {
      try
      {
        if (string.IsNullOrEmpty(source))
          return defaultValue;

        source = source.Trim();

        if (!source.StartsWith("+", StringComparison.OrdinalIgnoreCase) &&
            !source.StartsWith("-", StringComparison.OrdinalIgnoreCase) &&
            !char.IsDigit(source[0]))
          return defaultValue;

        return Int64.Parse(source, NumberStyles.Any,
                           CultureInfo.InvariantCulture);
      }
      catch
      {
        return defaultValue;
      }
    }

    /// <summary>
    /// Convert a string to a double.
    /// </summary>
    /// <param name="source">The string to convert.</param>
    /// <param name="defaultValue">The default value for the conversion.</param>
    /// <returns>The converted value or default value if conversion fails.</returns>
    public static Double String2Double(string source, Double defaultValue = 0)
    {
      try
      {
        // A leading sign, a leading ',' or leading whitespace returns the default, so negative
        // values cannot be read here.
        if (string.IsNullOrEmpty(source) ||
            (!char.IsDigit(source[0]) && source[0] != '.'))
          return defaultValue;

        return Double.Parse(source[0] == '.' ? ("0" + source) : source,
                            NumberStyles.Any, CultureInfo.InvariantCulture);
      }
      catch
      {
        return defaultValue;
      }
    }

    /// <summary>
    /// Convert a string to a DateTime object using only the year, month and day on the
    /// date and no time.
    /// </summary>
    /// <param name="source">The source of the conversion "yyyyMMdd".</param>
    /// <returns>The converted value or null if the conversion fails.</returns>
    public static DateTime? String2DateTime(string source)
    {
      try
      {
        if (string.IsNullOrEmpty(source))
          return null;

        // Years below 1900 are raised to 1900 and months and days above 12 or 31 are capped, but a
        // month or day of 0, or a day past the month's end such as "20230231", still makes the
        // constructor throw and return null.
        var year = Math.Max(1900, Convert.ToInt32(source.Substring(0, 4), CultureInfo.InvariantCulture));
        // The input must hold at least eight characters; a shorter string makes Substring throw,
        // which returns null.
        var month = Math.Min(12, Convert.ToInt32(source.Substring(4, 2), CultureInfo.InvariantCulture));
        var day = Math.Min(31, Convert.ToInt32(source.Substring(6, 2), CultureInfo.InvariantCulture));

        return new DateTime(year, month, day);
      }
      catch
      {
        return null;
      }
    }

    /// <summary>
    /// Convert a string to a DateTime object using the passed short date format.
    /// </summary>
    /// <param name="source">The source of the conversion.</param>
    /// <param name="format">The format for the conversion.</param>
    /// <param name="dateTime">The converted date time value or the current time if the source is empty or the conversion fails.</param>
    /// <returns>True if conversion worked otherwise false.</returns>
    public static bool String2DateTime(string source, string format, out DateTime dateTime)
    {
      try
      {
        if (string.IsNullOrEmpty(source))
        {
          // An empty source counts as success and yields the current local time, not a failure.
          dateTime = DateTime.Now;
          return true;
        }

        var dtfi = new DateTimeFormatInfo { ShortDatePattern = format ?? string.Empty };

        // An empty or null format falls back to "MM/dd/yyyy".
        if (string.IsNullOrEmpty(dtfi.ShortDatePattern))
          dtfi.ShortDatePattern = "MM/dd/yyyy";

        // Convert.ToDateTime is not an exact parse; the pattern only guides how the parts are
        // read, so other recognisable forms may also be accepted.
        dateTime = Convert.ToDateTime(source, dtfi);

        return true;
      }
      catch
      {
        // On failure the out value is still set to the current time, so callers must check the
        // return value rather than the date.
        dateTime = DateTime.Now;
        return false;
      }
    }

    /// <summary>
    /// Convert a string to a SQL string making sure that special
    /// characters are handled correctly.
    /// </summary>
    /// <param name="source">The string to convert.</param>
    /// <param name="sourceType">The source value type.</param>
    /// <returns>The resulting SQL string suitable for use in SQL commands.</returns>
    public static String String2SqlString(String source, String sourceType = null)
    {
      // With no type the value is always quoted, trimmed and has each single quote doubled, so
      // O'Neil becomes 'O''Neil'; null gives ''.
      if (sourceType == null)
        return ("'" + (source?.Trim() ?? string.Empty).Replace("'", "''") + "'");

      switch (sourceType.ToUpperInvariant())
      {
        case "INT16":
        case "INT32":
          // Numeric types are written unquoted using the invariant culture, and unparsable text
          // becomes 0 because the helpers use their default.
          return (String2Int(source).ToString(CultureInfo.InvariantCulture));

        case "INT64":
          return (String2Int64(source).ToString(CultureInfo.InvariantCulture));

        case "DECIMAL":
          return (String2Decimal(source).ToString(CultureInfo.InvariantCulture));

        case "SINGLE":
        case "DOUBLE":
          return (String2Double(source).ToString(CultureInfo.InvariantCulture));

        default:
          return ("'" + (source?.Trim() ?? string.Empty).Replace("'", "''") + "'");
      }
    }

    /// <summary>
    /// Converts a string to a requested datatype.
    /// </summary>
    /// <param name="source">The source string to convert.</param>
    /// <param name="outputType">The destination type.</param>
    /// <param name="isRaiseExceptions">If true we raise exceptions if the conversion fails.</param>
    /// <param name="dateFormat">Used when converting a string to a date.</param>
    /// <returns>The converted value or throws an exception if conversion fails.</returns>
    public static object String2DataType(string source, Type outputType,
                                         bool isRaiseExceptions = false, string dateFormat = "yyyyMMdd")
    {
      // A null source returns null before outputType is checked, so a null type with a null source
      // does not throw.
      if (source == null)
        return null;

      source = source.Trim();

      if (outputType == null)
        throw new ArgumentNullException("outputType");

      try
      {
        // Matching is on the type's short name, so any type named for example "String" in another
        // namespace also takes these branches.
        switch (outputType.Name.ToUpperInvariant())
        {
          case "INT64":
            return Int64.Parse(source, NumberStyles.Any, CultureInfo.InvariantCulture);

          case "CHAR":
            return source.Length > 0 ? source[0] : ' ';

          case "DATETIME":
            DateTime dateTime;

            // Because String2DateTime returns true for an empty string, an empty source yields the
            // current time here instead of null or an exception.
            if (String2DateTime(source, dateFormat, out dateTime))
              return dateTime;

            if (isRaiseExceptions)
              throw new FormatException("Unparsable date time passed [" + source + "] expected format [" + dateFormat + "]");

            // Without exceptions a failed date still returns the current time, not null, unlike
            // the other types in this switch.
            return dateTime;

          case "DECIMAL":
            return Decimal.Parse(source, NumberStyles.Any, CultureInfo.InvariantCulture);

          case "DOUBLE":
          case "FLOAT":
            return Double.Parse(source, NumberStyles.Any, CultureInfo.InvariantCulture);

          case "INT":
          case "INT32":
            return Int32.Parse(source, NumberStyles.Any, CultureInfo.InvariantCulture);

          case "STRING":
            return source;

          case "SINGLE":
            return Single.Parse(source, NumberStyles.Any, CultureInfo.InvariantCulture);

          case "INT16":
            return Int16.Parse(source, NumberStyles.Any, CultureInfo.InvariantCulture);

          case "BYTE":
            return Byte.Parse(source, NumberStyles.Any, CultureInfo.InvariantCulture);

          case "BOOLEAN":
          case "BOOL":
            return String2Bool(source);

          default:
            throw new FormatException("Unknown format type [" + outputType.Name + "] parameter [" + source + "]");
        }
      }
      catch
      {
        // Both parse failures and the unknown-type FormatException are caught, so with
        // isRaiseExceptions false every failure returns null.
        if (isRaiseExceptions)
          throw;

        return null;
      }
    }

    /// <summary>
    /// Converts a user passed datetime string to a timespan.
    /// </summary>
    /// <param name="source">The source input.</param>
    /// <param name="timeSpan">The resulting time span.</param>
    /// <returns>True if conversion worked otherwise false.</returns>
    public static bool UserString2TimeSpan(string source, out TimeSpan timeSpan)
    {
      try
      {
        if (string.IsNullOrEmpty(source))
        {
          // An empty source reports success with TimeSpan.MinValue, so callers must test the
          // value, not just the result, to tell it from a real span.
          timeSpan = TimeSpan.MinValue;
          return true;
        }

        timeSpan = TimeSpan.Parse(source, CultureInfo.InvariantCulture);
        return true;
      }
      catch
      {
        timeSpan = TimeSpan.MinValue;
        return false;
      }
    }
    #endregion

    #region Security

    /// <summary>
    /// Calculate the checksum for a byte array using the SHA.
    /// </summary>
    /// <param name="source">The source byte array.</param>
    /// <returns>The checksum value as a hexadecimal value.</returns>
    public static String CalculateChecksum(Byte[] source)
    {
      // A null array makes the MemoryStream constructor throw; there is no null guard.
      using (var ms = new MemoryStream(source))
      {
        using (var sha = new SHA256Managed())
        {
          var checksum = sha.ComputeHash(ms);
          // The digest is 32 bytes, giving 64 uppercase hex characters with the dashes removed.
          return (BitConverter.ToString(checksum).Replace("-", String.Empty));
        }
      }
    }

    /// <summary>
    /// Calculate the checksum for a string using the SHA.
    /// </summary>
    /// <param name="source">The source string.</param>
    /// <returns>The checksum value as a hexadecimal value.</returns>
    public static String CalculateChecksum(string source)
    {
      // Encoding.Default depends on the platform and runtime, so the same string can produce
      // different checksums on different machines.
      return (CalculateChecksum(Encoding.Default.GetBytes(source)));
    }
    #endregion

    #region Serialization

    /// <summary>
    /// Serialize an object into a file using an XML serializer.
    /// </summary>
    /// <param name="source">The object to serialize.</param>
    /// <param name="serializer">The serializer to use.</param>
    /// <param name="fileName">The file name to create.</param>
    /// <exception cref="ArgumentNullException">Raised if the serializer is null.</exception>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public static void SerializeToFile(Object source, XmlSerializer serializer, String fileName)
    {
      if (serializer == null)
        throw new ArgumentNullException("serializer");

      using (var destination = new XmlTextWriter(fileName, Encoding.UTF8))
      {
        destination.Formatting = Formatting.Indented;
        serializer.Serialize(destination, source);
      }
    }

    /// <summary>
    /// Serialize an object into a string using an XML serializer.
    /// </summary>
    /// <param name="source">The object to serialize.</param>
    /// <param name="serializer">The serializer to use.</param>
    /// <returns>The serialized string output.</returns>
    /// <exception cref="ArgumentNullException">Raised if the serializer is null.</exception>
    public static string SerializeToString(Object source, XmlSerializer serializer)
    {
      if (serializer == null)
        throw new ArgumentNullException("serializer");

      var sb = new StringBuilder();
      StringWriter stringWriter = null;

      try
      {
        stringWriter = new StringWriter(sb, CultureInfo.InvariantCulture);

        using (var writer = new XmlTextWriter(stringWriter))
        {
          // Once the XmlTextWriter owns the StringWriter, clearing the local stops the finally
          // block disposing it a second time; if the XmlTextWriter constructor throws, the finally
          // still disposes it.
          stringWriter = null;
          writer.Formatting = Formatting.Indented;
          serializer.Serialize(writer, source);
          writer.Flush();
        }
      }
      finally
      {
        stringWriter?.Dispose();
      }

      return sb.ToString();
    }

    /// <summary>
    /// Deserialize an object from a file using an XML serializer.
    /// </summary>
    /// <param name="fileName">The file to load.</param>
    /// <param name="serializer">The serializer to use.</param>
    /// <returns>The loaded object.</returns>
    [MethodImpl(MethodImplOptions.Synchronized)]
    public static object DeserializeFromFile(string fileName, XmlSerializer serializer)
    {
      if (serializer == null)
        throw new ArgumentNullException("serializer");

      FileStream fileStream = null;

      try
      {
        fileStream = File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);

        using (var source = new XmlTextReader(fileStream))
        {
          // After the reader takes the stream, the local is cleared so the finally block does not
          // dispose it twice; it is disposed there only if the XmlTextReader constructor throws.
          fileStream = null;
          // A null resolver stops the reader fetching external DTDs or entities named in the file.
          source.XmlResolver = null;
          return serializer.Deserialize(source);
        }
      }
      finally
      {
        fileStream?.Dispose();
      }
    }

    /// <summary>
    /// Deserialize an object from a string using an XML serializer.
    /// </summary>
    /// <param name="xml">The xml string to load.</param>
    /// <param name="serializer">The serializer to use.</param>
    /// <returns>The loaded object or null if no xml was passed.</returns>
    public static object DeserializeFromString(string xml, XmlSerializer serializer)
    {
      if (serializer == null)
        throw new ArgumentNullException("serializer");

      // Only null returns null; an empty string reaches the serializer and throws.
      if (xml == null)
        return null;

      using (var reader = new StringReader(xml))
      {
        return serializer.Deserialize(reader);
      }
    }

    /// <summary>
    /// Serialize a type into a string using a datacontract serializer.
    /// </summary>
    /// <param name="value">The value to serialize.</param>
    /// <param name="type">The type of the value to serialize, if not provided we use the type of the object passed.</param>
    /// <returns>The serialized string.</returns>
    public static string SerializeDataContractObjectToString(object value, Type type = null)
    {
      return (SerializeDataContractObjectToString(value, new XmlWriterSettings { Indent = true }, type));
    }

    /// <summary>
    /// Serialize a type into a string using a data contract serializer.
    /// </summary>
    /// <param name="value">The value to serialize.</param>
    /// <param name="xmlWriterSettings">The XML writer settings to control the output.</param>
    /// <param name="type">The type of the value to serialize, if not provided we use the type of the object passed.</param>
    /// <returns>The serialized string.</returns>
    public static string SerializeDataContractObjectToString(object value, XmlWriterSettings xmlWriterSettings, Type type = null)
    {
      // A null value gives an empty string, which the matching deserializers map back to null or
      // default.
      if (value == null)
        return string.Empty;

      using (var sw = new StringWriter(CultureInfo.InvariantCulture))
      {
        using (var writer = XmlWriter.Create(sw, xmlWriterSettings))
        {
          // When type is omitted the runtime type is used, so a derived object is written under
          // its own contract and must be read back with that type.
          if (type == null)
            type = value.GetType();

          var dataContractSerializer = new System.Runtime.Serialization.DataContractSerializer(type);
          dataContractSerializer.WriteObject(writer, value);
        }

        // sw is read only after the inner using has disposed the XmlWriter, which flushes its
        // buffered output into sw.
        return sw.ToString();
      }
    }

    /// <summary>
    /// Deserialize a type from a string using a datacontract serializer.
    /// </summary>
    /// <param name="type">The type of the object to deserialize.</param>
    /// <param name="value">The value to deserialize.</param>
    /// <returns>The deserialized object or null if no value was passed.</returns>
    public static object DeserializeDataContractObject(Type type, string value)
    {
      // Both null and empty text return null without calling the serializer.
      if (string.IsNullOrEmpty(value))
        return null;

      using (var sr = new StringReader(value))
      {
        using (var reader = XmlReader.Create(sr))
        {
          var dataContractSerializer = new System.Runtime.Serialization.DataContractSerializer(type);
          return dataContractSerializer.ReadObject(reader);
        }
      }
    }

    /// <summary>
    /// Deserialize a type from a string using a datacontract serializer.
    /// </summary>
    /// <typeparam name="T">The type of the object to deserialize.</typeparam>
    /// <param name="value">The value to deserialize.</param>
    /// <returns>The deserialized object or default(t) if no value was passed.</returns>
    public static T DeserializeDataContractObject<T>(string value)
    {
      // Empty text returns default(T), which is null for reference types and zero for value types.
      if (string.IsNullOrEmpty(value))
        return default(T);

      using (var sr = new StringReader(value))
      {
        using (var reader = XmlReader.Create(sr))
        {
          var dataContractSerializer = new System.Runtime.Serialization.DataContractSerializer(typeof(T));
          return (T)dataContractSerializer.ReadObject(reader);
        }
      }
    }

    /// <summary>
    /// Serialize a type into a string using a json datacontract serializer.
    /// </summary>
    /// <param name="value">The value to serialize.</param>
    /// <param name="type">The type to serialize, if null we get the type from the value.</param>
    /// <returns>The serialized string.</returns>
    public static string SerializeDataContractObjectToJsonString(object value, Type type = null)
    {
      if (value == null)
        return string.Empty;

      byte[] bytes;

      using (var stream = new MemoryStream())
      {
        if (type == null)
          type = value.GetType();

        var serializer = new DataContractJsonSerializer(type);
        serializer.WriteObject(stream, value);
        // The bytes are copied before the stream is disposed; the serializer writes UTF-8, which
        // is decoded as such below.
        bytes = stream.ToArray();
      }

      return Encoding.UTF8.GetString(bytes, 0, bytes.Length);
    }

    /// <summary>
    /// Deserialize a type from a string using a json datacontract serializer.
    /// </summary>
    /// <param name="type">The type of the object to deserialize.</param>
    /// <param name="value">The value to deserialize.</param>
    /// <returns>The deserialized object or null if no value was passed.</returns>
    public static object DeserializeJsonDataContractObject(Type type, string value)
    {
      if (string.IsNullOrEmpty(value))
        return null;

      using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(value)))
      {
        var deserializer = new DataContractJsonSerializer(type);
        return deserializer.ReadObject(stream);
      }
    }

    /// <summary>
    /// Deserialize a type from a string using a json datacontract serializer.
    /// </summary>
    /// <typeparam name="T">The type of the object to deserialize.</typeparam>
    /// <param name="value">The value to deserialize.</param>
    /// <returns>The deserialized object or default(t) if no value was passed.</returns>
    public static T DeserializeJsonDataContractObject<T>(string value)
    {
      if (string.IsNullOrEmpty(value))
        return default(T);

      using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(value)))
      {
        var ser = new DataContractJsonSerializer(typeof(T));
        return (T)ser.ReadObject(stream);
      }
    }
    #endregion

    #region Files and Directories

    /// <summary>
    /// Recursive Search for files.
    /// </summary>
    /// <param name="initPath">The starting search directory.</param>
    /// <param name="searchPattern">The search pattern to apply.</param>
    /// <returns>The list of found files.</returns>
    public static IEnumerable<String> SearchFiles(String initPath, String searchPattern)
    {
      // A missing start directory yields an empty list rather than an exception.
      if (!Directory.Exists(initPath))
        return new List<string>();

      var dir = new DirectoryInfo(initPath);
      // GetFileSystemInfos also returns matching directories, which OfType<FileInfo> then drops.
      var fileInfos = dir.GetFileSystemInfos(searchPattern);

      var foundFiles = fileInfos.OfType<FileInfo>().Select(fsi => fsi.FullName).ToList();

      // Search all the sub directories.
      foreach (var di in dir.GetDirectories())
        foundFiles.AddRange(SearchFiles(di.FullName, searchPattern));

      return foundFiles;
    }

    /// <summary>
    /// Compress array of date.
    /// </summary>
    /// <param name="inBytes">The in bytes.</param>
    /// <returns>Compressed data array.</returns>
    public static Byte[] Compress(Byte[] inBytes)
    {
      using (var inMs = new MemoryStream(inBytes))
      {
        // outMs is not disposed, so ToArray stays valid after the using blocks close.
        var outMs = new MemoryStream();

        using (var zipStream = new GZipStream(outMs, CompressionMode.Compress))
        {
          // Disposing the GZipStream writes the final block and footer, so outMs is read only
          // after this using block ends.
          inMs.CopyTo(zipStream);
        }

        return outMs.ToArray();
      }
    }

    /// <summary>
    /// Decompress an array with compressed data.
    /// </summary>
    /// <param name="inBytes">The in bytes.</param>
    /// <returns>An array of uncompressed data.</returns>
    public static Byte[] Decompress(Byte[] inBytes)
    {
      using (var inMs = new MemoryStream(inBytes))
      {
        var outMs = new MemoryStream();

        using (var zipStream = new GZipStream(inMs, CompressionMode.Decompress))
        {
          // Input that is not valid gzip makes CopyTo throw; the exception is not caught here.
          zipStream.CopyTo(outMs);
        }

        return outMs.ToArray();
      }
    }

    /// <summary>
    /// Save a simple string object to a file using a streamwriter.
    /// </summary>
    /// <param name="source">The source string to save.</param>
    /// <param name="fileName">The name of the file to save.</param>
    /// <param name="rethrowExceptions">Set to true we rethrow any exceptions.</param>
    /// <returns>True if successful otherwise false.</returns>
    public static bool SaveString(string source, string fileName, bool rethrowExceptions = false)
    {
      try
      {
        // The file is created or overwritten, and the text is written as UTF-8.
        using (var sw = new StreamWriter(fileName))
        {
          sw.Write(source);
          sw.Flush();
        }

        return true;
      }
      catch
      {
        if (rethrowExceptions)
          throw;

        return false;
      }
    }

    /// <summary>
    /// Load a simple stream into a string.
    /// </summary>
    /// <param name="fileName">The name of the file to load.</param>
    /// <param name="rethrowExceptions">Set to true we rethrow any exceptions.</param>
    /// <returns>The strign version of the file contents or emptystring if unable to read.</returns>
    public static string LoadString(String fileName, bool rethrowExceptions = false)
    {
      try
      {
        // Surrounding whitespace in the name is trimmed, and a null or blank name returns an empty
        // string without touching the disk.
        fileName = fileName?.Trim();

        if (string.IsNullOrEmpty(fileName))
          return string.Empty;

        using (var sr = new StreamReader(fileName))
        {
          return sr.ReadToEnd();
        }
      }
      catch
      {
        if (rethrowExceptions)
          throw;

        return string.Empty;
      }
    }

    /// <summary>
    /// Save the data array to a file.
    /// </summary>
    /// <param name="data">The binary data.</param>
    /// <param name="filePath">The file path to save.</param>
    /// <returns>True if successful.</returns>
    public static bool SaveBytes(byte[] data, string filePath, bool rethrowExceptions = false)
    {
      try
      {
        var fi = new FileInfo(filePath);

        // FileMode.Create truncates an existing file; FileShare.ReadWrite lets other handles read
        // and write while it is open.
        using (var fs = fi.Open(FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
        {
          var bw = new BinaryWriter(fs);
          // A null array makes BinaryWriter.Write throw, which gives false unless
          // rethrowExceptions is set.
          bw.Write(data);
          fs.Flush();
        }

        return true;
      }
      catch
      {
        if (rethrowExceptions)
          throw;

        return false;
      }
    }

    /// <summary>
    /// Load the data array from a file.
    /// </summary>
    /// <param name="filePath">The file.</param>
    /// <returns>The file data as a byte array or null if not found.</returns>
    public static byte[] LoadBytes(string filePath, bool rethrowExceptions = false)
    {
      try
      {
        filePath = filePath?.Trim();

        if (string.IsNullOrEmpty(filePath))
          return null;

        var fi = new FileInfo(filePath);

        // A missing file returns null even when rethrowExceptions is true.
        if (!fi.Exists)
          return null;

        using (var fs = fi.Open(FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
        {
          var r = new BinaryReader(fs);
          // The length is cast to int, so a file of 2 GB or more cannot be read in one call and
          // fails.
          return r.ReadBytes((int)fi.Length);
        }
      }
      catch
      {
        if (rethrowExceptions)
          throw;

        return null;
      }
    }

    /// <summary>
    /// Saves the XML document to the specified file name.
    /// </summary>
    /// <param name="doc">The document.</param>
    /// <param name="fileName">Name of the file.</param>
    /// <param name="rethrowExceptions">if set to <c>true</c> [rethrow exceptions].</param>
    public static bool SaveXml(XDocument doc, String fileName, bool rethrowExceptions = false)
    {
      try
      {
        // The null check sits inside the try, so with rethrowExceptions false a null document
        // returns false instead of throwing.
        if (doc == null)
          throw new ArgumentNullException("doc");

        // A null encoding makes XmlTextWriter write UTF-8 with no encoding attribute in the
        // declaration.
        using (var destination = new XmlTextWriter(fileName, null))
        {
          destination.Formatting = Formatting.Indented;
          doc.Save(destination);
          destination.Flush();
        }

        return true;
      }
      catch
      {
        if (rethrowExceptions)
          throw;

        return false;
      }
    }

    /// <summary>
    /// Converts the XML document into a string.
    /// </summary>
    /// <param name="doc">The document.</param>
    /// <returns>The indented XML text.</returns>
    public static string Xml2String(XmlDocument doc)
    {
      if (doc == null)
        throw new ArgumentNullException("doc");

      var sb = new StringBuilder();
      EncodingStringWriter sw = null;

      try
      {
        // EncodingStringWriter is used so the XML declaration says UTF-8 rather than UTF-16, even
        // though the text is held in a .NET string.
        sw = new EncodingStringWriter(sb, Encoding.UTF8);

        using (var writer = new XmlTextWriter(sw) { Formatting = Formatting.Indented })
        {
          // Clearing the local hands disposal to the XmlTextWriter, so the finally block disposes
          // the writer only if construction failed.
          sw = null;
          doc.Save(writer);
          writer.Flush();
        }
      }
      finally
      {
        sw?.Dispose();
      }

      return sb.ToString();
    }

    /// <summary>
    /// Converts the XML node into a string.
    /// </summary>
    /// <param name="doc">The document.</param>
    /// <returns>The indented XML text.</returns>
    public static string Xml2String(XNode doc)
    {
      if (doc == null)
        throw new ArgumentNullException("doc");

      var sb = new StringBuilder();
      EncodingStringWriter sw = null;

      try
      {
        sw = new EncodingStringWriter(sb, Encoding.UTF8);

        using (var writer = XmlWriter.Create(sw, new XmlWriterSettings() { Indent = true }))
        {
          // Clearing the local hands disposal to the XmlWriter, so the finally block disposes sw
          // only if XmlWriter.Create failed.
          sw = null;
          doc.WriteTo(writer);
          writer.Flush();
        }
      }
      finally
      {
        sw?.Dispose();
      }

      return sb.ToString();
    }
    #endregion
  }
}
