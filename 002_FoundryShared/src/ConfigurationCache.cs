/*
 * Extension methods that read `IConfiguration` values by key and cache the first result forever in
 * process-wide dictionaries, one dictionary per value type. Each getter checks its type's cache,
 * then falls back to `configuration[key]`, parses the value with the invariant culture where a
 * culture is given, stores it and returns it. The caches are keyed by the key string alone, not by
 * configuration instance, so whichever configuration first resolves a key supplies the value for
 * every later call. Later changes to the configuration are not seen.
 */
using System;
using System.Collections.Concurrent;
using System.Globalization;
using Microsoft.Extensions.Configuration;

namespace Foundry.Shared
{
	public static class ConfigurationCache
	{
		/// <summary>
		/// Holds the string results, including a default that was substituted because the key was
		/// missing.
		/// </summary>
		private static readonly ConcurrentDictionary<string, string> _stringCache = new ConcurrentDictionary<string, string>();

		/// <summary>
		/// Shared by both int getters, so a value cached by one is returned by the other under the
		/// same key.
		/// </summary>
		private static readonly ConcurrentDictionary<string, int> _intCache = new ConcurrentDictionary<string, int>();
		private static readonly ConcurrentDictionary<string, long> _longCache = new ConcurrentDictionary<string, long>();
		private static readonly ConcurrentDictionary<string, double> _doubleCache = new ConcurrentDictionary<string, double>();
		private static readonly ConcurrentDictionary<string, bool> _boolCache = new ConcurrentDictionary<string, bool>();
		private static readonly ConcurrentDictionary<string, TimeSpan> _timeSpanCache = new ConcurrentDictionary<string, TimeSpan>();

		/// <summary>
		/// Caches the default when the key is missing, so a later call with a different default
		/// still gets the first default back.
		/// </summary>
		public static string GetCachedValue(this IConfiguration configuration, string key, string defaultValue)
		{
			if (_stringCache.TryGetValue(key, out string value))
				return value;

			// If two threads miss the cache at once, both read the configuration, and the later
			// assignment overwrites the earlier one.
			string stringValue = configuration[key];
			value = stringValue ?? defaultValue;
			_stringCache[key] = value;
			return value;
		}

		public static int? GetCachedIntValue(this IConfiguration configuration, string key)
		{
			if (_intCache.TryGetValue(key, out int value))
				return value;

			string stringValue = configuration[key];
			// A missing key returns null without caching it, so each later call reads the
			// configuration again.
			if (stringValue is null)
				return null;

			// `NumberStyles.Any` accepts thousands separators and signs: "1,000" gives 1000 and
			// "(5)" gives -5. "1.0" parses to 1, but "1.5" fails and throws. A failure caches
			// nothing.
			if (!int.TryParse(stringValue, NumberStyles.Any, CultureInfo.InvariantCulture, out value))
				throw new ApplicationException($"Configuration key [{key}] value [{stringValue}] is not integer");

			_intCache[key] = value;
			return value;
		}

		public static int GetCachedValue(this IConfiguration configuration, string key, int defaultValue)
		{
			if (_intCache.TryGetValue(key, out int value))
				return value;

			string stringValue = configuration[key];
			if (stringValue is null)
				value = defaultValue;
			else if (!int.TryParse(stringValue, NumberStyles.Any, CultureInfo.InvariantCulture, out value))
                throw new ApplicationException($"Configuration key [{key}] value [{stringValue}] is not integer");

			// The default is cached like a parsed value, so later calls ignore their own default.
			_intCache[key] = value;
			return value;
		}

		public static long? GetCachedLongValue(this IConfiguration configuration, string key)
		{
			if (_longCache.TryGetValue(key, out long value))
				return value;

			string stringValue = configuration[key];
			if (stringValue is null)
				return null;

			// Same rules as the int parse, with the wider long range, so "3000000000" succeeds
			// here but fails in the int getters.
			if (!long.TryParse(stringValue, NumberStyles.Any, CultureInfo.InvariantCulture, out value))
				throw new ApplicationException($"Configuration key [{key}] value [{stringValue}] is not long");

			_longCache[key] = value;
			return value;
		}

		public static long GetCachedValue(this IConfiguration configuration, string key, long defaultValue)
		{
			if (_longCache.TryGetValue(key, out long value))
				return value;

			string stringValue = configuration[key];
			if (stringValue is null)
				value = defaultValue;
			else if (!long.TryParse(stringValue, NumberStyles.Any, CultureInfo.InvariantCulture, out value))
				throw new ApplicationException($"Configuration key [{key}] value [{stringValue}] is not long");
			
			_longCache[key] = value;
			return value;
		}

		public static double? GetCachedDoubleValue(this IConfiguration configuration, string key)
		{
			if (_doubleCache.TryGetValue(key, out double value))
				return value;

			string stringValue = configuration[key];
			if (stringValue is null)
				return null;

			// With the invariant culture the decimal separator is '.', so "0.5" gives 0.5. "0,5"
			// is taken as a thousands-grouped 05 and gives 5.
			if (!double.TryParse(stringValue, NumberStyles.Any, CultureInfo.InvariantCulture, out value))
				throw new ApplicationException($"Configuration key [{key}] value [{stringValue}] is not double");

			_doubleCache[key] = value;
			return value;
		}

		public static double GetCachedValue(this IConfiguration configuration, string key, double defaultValue)
		{
			if (_doubleCache.TryGetValue(key, out double value))
				return value;

			string stringValue = configuration[key];
			if (stringValue is null)
				value = defaultValue;
			else if (!double.TryParse(stringValue, NumberStyles.Any, CultureInfo.InvariantCulture, out value))
				throw new ApplicationException($"Configuration key [{key}] value [{stringValue}] is not double");
			
			_doubleCache[key] = value;
			return value;
		}

		public static bool? GetCachedBoolValue(this IConfiguration configuration, string key)
		{
			if (_boolCache.TryGetValue(key, out bool value))
				return value;

			string stringValue = configuration[key];
			if (stringValue is null)
				return null;

			// `bool.TryParse` accepts only "true" or "false" in any letter case, with surrounding
			// whitespace allowed. "1" or "yes" throws.
			if (!bool.TryParse(stringValue, out value))
				throw new ApplicationException($"Configuration key [{key}] value [{stringValue}] is not boolean");

			_boolCache[key] = value;
			return value;
		}

		public static bool GetCachedValue(this IConfiguration configuration, string key, bool defaultValue)
		{
			if (_boolCache.TryGetValue(key, out bool value))
				return value;

			string stringValue = configuration[key];
			if (stringValue is null)
				value = defaultValue;
			else if (!bool.TryParse(stringValue, out value))
				throw new ApplicationException($"Configuration key [{key}] value [{stringValue}] is not boolean");

			_boolCache[key] = value;
			return value;
		}

		public static TimeSpan? GetCachedTimeSpanValue(this IConfiguration configuration, string key)
		{
			if (_timeSpanCache.TryGetValue(key, out TimeSpan value))
				return value;

			string stringValue = configuration[key];
			if (stringValue is null)
				return null;

			// This parse uses the current culture rather than the invariant one. "00:05:00" gives
			// five minutes and a bare "5" gives five days.
			if (!TimeSpan.TryParse(stringValue, out value))
				throw new ApplicationException($"Configuration key [{key}] value [{stringValue}] is not TimeSpan");

			_timeSpanCache[key] = value;
			return value;
		}

		public static TimeSpan GetCachedValue(this IConfiguration configuration, string key, TimeSpan defaultValue)
		{
			if (_timeSpanCache.TryGetValue(key, out TimeSpan value))
				return value;

			string stringValue = configuration[key];
			// A missing key caches the default, the same as in the other typed getters with
			// defaults.
			if (stringValue is null)
				value = defaultValue;
			else if (!TimeSpan.TryParse(stringValue, out value))
				throw new ApplicationException($"Configuration key [{key}] value [{stringValue}] is not TimeSpan");

			_timeSpanCache[key] = value;
			return value;
		}
	}
}
