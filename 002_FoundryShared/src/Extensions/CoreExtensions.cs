using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Xml;
using Newtonsoft.Json;

namespace Foundry.Shared.Extensions
{
    /// <summary>
    /// Contains core extension methods.
    /// </summary>
    public static class CoreExtensions
    {
        /// <summary>
        /// Configure await helper that do not require void type as a template parameter.
        /// </summary>
        /// <typeparam name="T">Data type.</typeparam>
        /// <param name="task">The task.</param>
        /// <param name="continueOnCapturedContext">The continue on captured context.</param>
        /// <returns>Task result.</returns>
        public static async Task<T> ConfigureAwaitResult<T>(this Task<T> task, bool continueOnCapturedContext = false)
        {
            // By default the continuation does not resume on the caller's synchronization context.
            return await task.ConfigureAwait(continueOnCapturedContext);
        }

        /// <summary>
        /// Configures the awaiter for the task that does not have any result.
        /// </summary>
        /// <param name="task">The task.</param>
        /// <param name="continueOnCapturedContext">The continue on captured context.</param>
        /// <returns>Task result.</returns>
        public static async Task ConfigureNoResult(this Task task, bool continueOnCapturedContext = false)
        {
            await task.ConfigureAwait(continueOnCapturedContext);
        }

        /// <summary>
        /// Executes the async task synchronously and returns the result (may cause deadlocks).
        /// </summary>
        /// <typeparam name="T">The type of the result value.</typeparam>
        /// <param name="task">The task.</param>
        /// <returns>The result of the task.</returns>
        public static T ExecuteAndGetResult<T>(this Task<T> task)
        {
            // Waiting on the wrapper, which does not need the caller's context, keeps Result from
            // blocking again. A fault surfaces from Wait as AggregateException.
            task.ConfigureAwaitResult().Wait();
            return task.Result;
        }

        /// <summary>
        /// Executes the async task synchronously (may cause deadlocks).
        /// </summary>
        /// <param name="task">The task.</param>
        public static void ExecuteNoResult(this Task task)
        {
            task.ConfigureNoResult().Wait();
        }

        /// <summary>
        /// Imports the RSA key from the XML string.
        /// </summary>
        /// <param name="rsa">The RSA.</param>
        /// <param name="xmlString">The XML string.</param>
        public static void FromXmlStringTemp(this RSA rsa, string xmlString)
        {
            // Parses RSAKeyValue XML by hand. Unknown child elements are ignored, and an absent or
            // empty element leaves its field null.
            RSAParameters parameters = new RSAParameters();

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(xmlString);

            // The root name comparison is case-sensitive; any other root throws a plain Exception.
            if (xmlDoc.DocumentElement != null && xmlDoc.DocumentElement.Name.Equals("RSAKeyValue"))
            {
                foreach (XmlNode node in xmlDoc.DocumentElement.ChildNodes)
                {
                    switch (node.Name)
                    {
                        case "Modulus":
                            // Empty text maps to null, so a public-only key without private values
                            // imports as a public key.
                            parameters.Modulus = string.IsNullOrEmpty(node.InnerText) ? null : Convert.FromBase64String(node.InnerText);
                            break;
                        case "Exponent":
                            parameters.Exponent = string.IsNullOrEmpty(node.InnerText) ? null : Convert.FromBase64String(node.InnerText);
                            break;
                        case "P":
                            parameters.P = string.IsNullOrEmpty(node.InnerText) ? null : Convert.FromBase64String(node.InnerText);
                            break;
                        case "Q":
                            parameters.Q = string.IsNullOrEmpty(node.InnerText) ? null : Convert.FromBase64String(node.InnerText);
                            break;
                        case "DP":
                            parameters.DP = string.IsNullOrEmpty(node.InnerText) ? null : Convert.FromBase64String(node.InnerText);
                            break;
                        case "DQ":
                            parameters.DQ = string.IsNullOrEmpty(node.InnerText) ? null : Convert.FromBase64String(node.InnerText);
                            break;
                        case "InverseQ":
                            parameters.InverseQ = string.IsNullOrEmpty(node.InnerText) ? null : Convert.FromBase64String(node.InnerText);
                            break;
                        case "D":
                            parameters.D = string.IsNullOrEmpty(node.InnerText) ? null : Convert.FromBase64String(node.InnerText);
                            break;
                    }
                }                
            }
            else
            {
                throw new Exception("Invalid XML RSA key.");
            }

            // Modulus and Exponent alone import a public key; inconsistent private parts are
            // rejected here.
            rsa.ImportParameters(parameters);
        }

        /// <summary>
        /// Exports the RSA key to a XML string.
        /// </summary>
        /// <param name="rsa">The RSA.</param>
        /// <param name="includePrivateParameters">Private params included flag.</param>
        /// <returns>XML string.</returns>
        public static string ToXmlStringTemp(this RSA rsa, bool includePrivateParameters)
        {
            // With includePrivateParameters true, export fails for a key that holds no private
            // part.
            RSAParameters parameters = rsa.ExportParameters(includePrivateParameters);

            // Null fields become empty elements such as "<P></P>", which FromXmlStringTemp reads
            // back as null. The two methods therefore round-trip.
            return string.Concat("<RSAKeyValue>",
                                 "<Modulus>", parameters.Modulus != null ? Convert.ToBase64String(parameters.Modulus) : null, "</Modulus>",
                                 "<Exponent>", parameters.Exponent != null ? Convert.ToBase64String(parameters.Exponent) : null, "</Exponent>",
                                 "<P>", parameters.P != null ? Convert.ToBase64String(parameters.P) : null, "</P>",
                                 "<Q>", parameters.Q != null ? Convert.ToBase64String(parameters.Q) : null, "</Q>",
                                 "<DP>", parameters.DP != null ? Convert.ToBase64String(parameters.DP) : null, "</DP>",
                                 "<DQ>", parameters.DQ != null ? Convert.ToBase64String(parameters.DQ) : null, "</DQ>",
                                 "<InverseQ>", parameters.InverseQ != null ? Convert.ToBase64String(parameters.InverseQ) : null, "</InverseQ>",
                                 "<D>", parameters.D != null ? Convert.ToBase64String(parameters.D) : null, "</D>",
                                 "</RSAKeyValue>");
        }

        /// <summary>
        /// Returns a copy of the specified object using JSON serialization methods.
        /// </summary>
        /// <typeparam name="T">Type of object.</typeparam>
        /// <param name="source">Source object to clone.</param>
        /// <returns>Cloned object.</returns>
        public static T JsonClone<T>(this T source)
        {
            // Copies only what Newtonsoft.Json serializes, read back as the declared type T. A
            // null source gives back null.
            var jsonString = JsonConvert.SerializeObject(source);
            return JsonConvert.DeserializeObject<T>(jsonString);
        }

        /// <summary>
        /// Converts DateTimeOffset to DateTime in local time zone.
        /// </summary>
        /// <param name="source">Source DateTimeOffset.</param>
        /// <returns>DateTime in local time zone.</returns>
        public static DateTime ToLocalDateTime(this DateTimeOffset source)
        {
            // The extremes map directly to the DateTime extremes, so sentinel values keep their
            // meaning and are not shifted by the local offset.
            if (source == DateTimeOffset.MaxValue)
                return DateTime.MaxValue;

            if (source == DateTimeOffset.MinValue)
                return DateTime.MinValue;

            return source.LocalDateTime;
        }

        /// <summary>
        /// Converts DateTimeOffset? to DateTime? in local time zone.
        /// </summary>
        /// <param name="source">Source DateTimeOffset.</param>
        /// <returns>DateTime? in local time zone.</returns>
        public static DateTime? ToLocalDateTime(this DateTimeOffset? source)
        {
            if (source == null)
                return null;

            if (source == DateTimeOffset.MaxValue)
                return DateTime.MaxValue;

            if (source == DateTimeOffset.MinValue)
                return DateTime.MinValue;

            return source.Value.LocalDateTime;
        }

        /// <summary>
        /// Converts DateTime to DateTimeOffset in local time zone.
        /// </summary>
        /// <param name="source">Source DateTime.</param>
        /// <returns>DateTimeOffset in local time zone.</returns>
        public static DateTimeOffset ToLocalDateTimeOffset(this DateTime source)
        {
            if (source == DateTime.MaxValue)
                return DateTimeOffset.MaxValue;

            // The implicit conversion applies the local offset to Local and Unspecified values.
            // For MinValue or MaxValue that offset can push the UTC instant out of range and throw
            // ArgumentOutOfRangeException, so both are mapped explicitly.
            return source == DateTime.MinValue ? DateTimeOffset.MinValue : source;
        }

        /// <summary>
        /// Converts DateTime? to DateTimeOffset? in local time zone.
        /// </summary>
        /// <param name="source">Source DateTime.</param>
        /// <returns>DateTimeOffset? in local time zone.</returns>
        public static DateTimeOffset? ToLocalDateTimeOffset(this DateTime? source)
        {
            if (source == null)
                return null;

            if (source == DateTime.MaxValue)
                return DateTimeOffset.MaxValue;

            // Same handling as the non-nullable overload; null stays null.
            return source == DateTime.MinValue ? DateTimeOffset.MinValue : source.Value;
        }

        /// <summary>
        /// Replaces the string value specified by key-value pair from the <paramref name="replacements"/> collection.
        /// </summary>
        /// <param name="s">String value.</param>
        /// <param name="replacements">Collection of key-value pairs used to replace the substring <em>key</em> with the substring <em>value</em>.</param>
        /// <returns>Result string.</returns>
        public static string Replace(this string s, Dictionary<string, string> replacements)
        {
            if (replacements == null) throw new ArgumentNullException("replacements");

            // Pairs are applied in dictionary enumeration order, each on the previous result. With
            // {"a":"b","b":"c"} in that order, "a" ends up as "c".
            foreach (var pair in replacements)
                s = s.Replace(pair.Key, pair.Value);

            return s;
        }

        /// <summary>
        /// Replaces all strings that match a specified regular expressions with a specified replacement string specified by key-value pair from the <paramref name="replacements"/> collection.
        /// </summary>
        /// <param name="s">String value.</param>
        /// <param name="replacements">Collection of key-value pairs used to replace the substring <em>key</em> with the substring <em>value</em>.</param>
        /// <returns>Result string.</returns>
        public static string RegexReplace(this string s, Dictionary<string, string> replacements)
        {
            if (replacements == null) throw new ArgumentNullException("replacements");

            // Keys are regex patterns and values may use substitutions such as "$1". They chain
            // the same way as in Replace.
            foreach (var pair in replacements)
                s = Regex.Replace(s, pair.Key, pair.Value);

            return s;
        }
    }
}
