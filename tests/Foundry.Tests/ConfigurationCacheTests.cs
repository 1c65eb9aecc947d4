/*
 * Tests the GetCached readers on IConfiguration for string, int, long, double, bool and TimeSpan
 * values. The first read of a key fixes its value, and later reads return that value even from a
 * different configuration. A missing key gives null or the caller's default, and text that cannot
 * be parsed raises ApplicationException naming the key. Each test builds its configurations in
 * memory under a key prefix of its own.
 */
using System;
using System.Collections.Generic;
using Foundry.Shared;
using Microsoft.Extensions.Configuration;
using Xunit;

namespace Foundry.Tests
{
    /// <summary>
    /// The cache is process-wide, so every test reads keys of its own.
    /// </summary>
    public class ConfigurationCacheTests
    {
        /// <summary>
        /// Every key is prefixed, for example "int" becomes "cached:int", so no two tests read the
        /// same cache entry.
        /// </summary>
        private static IConfiguration Configuration(string prefix, Dictionary<string, string> values)
        {
            var prefixed = new Dictionary<string, string>();
            foreach (var pair in values)
                prefixed[prefix + pair.Key] = pair.Value;
            return new ConfigurationBuilder().AddInMemoryCollection(prefixed).Build();
        }

        /// <summary>
        /// "1,000" is read as 1000 with the group separator accepted, and "00:01:30" is 90 seconds.
        /// </summary>
        private static readonly Dictionary<string, string> Values = new Dictionary<string, string>
        {
            ["string"] = "text", ["int"] = "1,000", ["long"] = "5000000000", ["double"] = "2.5", ["bool"] = "True", ["timeSpan"] = "00:01:30"
        };

        [Fact]
        public void EachTypeIsReadOnceThenServedFromTheCache()
        {
            const string p = "cached:";
            var first = Configuration(p, Values);
            // Same keys, different values. If the readers went back to the configuration, the
            // second pass of the loop would see these values.
            var changed = Configuration(p, new Dictionary<string, string>
            {
                ["string"] = "other", ["int"] = "7", ["long"] = "7", ["double"] = "7", ["bool"] = "false", ["timeSpan"] = "00:00:07"
            });

            // The first configuration must be read first. Its values fill the cache, and the
            // second pass gets the same results back from it.
            foreach (var configuration in new[] { first, changed })
            {
                Assert.Equal("text", configuration.GetCachedValue(p + "string", "default"));
                Assert.Equal(1000, configuration.GetCachedValue(p + "int", 0));
                Assert.Equal(5000000000L, configuration.GetCachedValue(p + "long", 0L));
                Assert.Equal(2.5, configuration.GetCachedValue(p + "double", 0.0));
                Assert.True(configuration.GetCachedValue(p + "bool", false));
                Assert.Equal(TimeSpan.FromSeconds(90), configuration.GetCachedValue(p + "timeSpan", TimeSpan.Zero));
            }
        }

        [Fact]
        public void NullableReadersAreCachedOnTheirOwn()
        {
            const string p = "nullable:";
            var first = Configuration(p, Values);
            // This configuration has no keys at all, so the values on the second pass can only
            // come from the cache.
            var empty = Configuration(p, new Dictionary<string, string>());

            foreach (var configuration in new[] { first, empty })
            {
                Assert.Equal(1000, configuration.GetCachedIntValue(p + "int"));
                Assert.Equal(5000000000L, configuration.GetCachedLongValue(p + "long"));
                Assert.Equal(2.5, configuration.GetCachedDoubleValue(p + "double"));
                Assert.True(configuration.GetCachedBoolValue(p + "bool"));
                Assert.Equal(TimeSpan.FromSeconds(90), configuration.GetCachedTimeSpanValue(p + "timeSpan"));
            }
        }

        [Fact]
        public void MissingKeyGivesNullOrTheDefault()
        {
            const string p = "missing:";
            var empty = Configuration(p, new Dictionary<string, string>());

            // Each missing key is read here as null before the defaulted reader asks for the same
            // key below. The defaulted reader still returns its own default rather than a cached
            // null.
            Assert.Null(empty.GetCachedIntValue(p + "int"));
            Assert.Null(empty.GetCachedLongValue(p + "long"));
            Assert.Null(empty.GetCachedDoubleValue(p + "double"));
            Assert.Null(empty.GetCachedBoolValue(p + "bool"));
            Assert.Null(empty.GetCachedTimeSpanValue(p + "timeSpan"));
            Assert.Equal("default", empty.GetCachedValue(p + "string", "default"));
            Assert.Equal(3, empty.GetCachedValue(p + "int", 3));
            Assert.Equal(4L, empty.GetCachedValue(p + "long", 4L));
            Assert.Equal(0.5, empty.GetCachedValue(p + "double", 0.5));
            Assert.True(empty.GetCachedValue(p + "bool", true));
            Assert.Equal(TimeSpan.FromMinutes(1), empty.GetCachedValue(p + "timeSpan", TimeSpan.FromMinutes(1)));
        }

        [Fact]
        public void WrongTypeGivesApplicationException()
        {
            const string p = "wrong:";
            // "yes" is refused here, although String2Bool in CoreUtilsTextTests accepts it.
            var wrong = Configuration(p, new Dictionary<string, string>
            {
                ["int"] = "x", ["long"] = "x", ["double"] = "x", ["bool"] = "yes", ["timeSpan"] = "x"
            });
            // The nullable and the defaulted reader of each key both throw, so a bad value is
            // never turned into null or the default.
            var reads = new Action[]
            {
                () => wrong.GetCachedIntValue(p + "int"), () => wrong.GetCachedValue(p + "int", 0),
                () => wrong.GetCachedLongValue(p + "long"), () => wrong.GetCachedValue(p + "long", 0L),
                () => wrong.GetCachedDoubleValue(p + "double"), () => wrong.GetCachedValue(p + "double", 0.0),
                () => wrong.GetCachedBoolValue(p + "bool"), () => wrong.GetCachedValue(p + "bool", false),
                () => wrong.GetCachedTimeSpanValue(p + "timeSpan"), () => wrong.GetCachedValue(p + "timeSpan", TimeSpan.Zero)
            };

            // The message has to contain the key, checked through its prefix.
            foreach (var read in reads)
                Assert.Contains(p, Assert.Throws<ApplicationException>(read).Message);
        }
    }
}
