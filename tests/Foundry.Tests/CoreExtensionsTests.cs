/*
 * Tests the extension helpers: blocking and awaiting task wrappers, a JSON-based clone,
 * conversions between DateTimeOffset and local DateTime with their extreme values, and replacing
 * text from a dictionary as literal text or as regular expressions.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Foundry.Shared.Extensions;
using Xunit;

namespace Foundry.Tests
{
    public class CoreExtensionsTests
    {
        [Fact]
        public async Task TaskHelpersWaitForTheResult()
        {
            // ExecuteAndGetResult blocks until the task ends and returns its result.
            Assert.Equal(5, Task.Run(() => 5).ExecuteAndGetResult());
            Assert.Equal(6, await Task.Run(() => 6).ConfigureAwaitResult());

            var ran = false;
            Task.Run(() => { ran = true; }).ExecuteNoResult();
            Assert.True(ran);
            await Task.Delay(1).ConfigureNoResult();

            // A faulted task surfaces as AggregateException with the original exception inside,
            // not as the original exception unwrapped.
            var ex = Assert.Throws<AggregateException>(() => Task.FromException<int>(new InvalidOperationException("failed")).ExecuteAndGetResult());
            Assert.IsType<InvalidOperationException>(ex.InnerException);
        }

        [Fact]
        public void JsonCloneCopiesValues()
        {
            var source = new Sample { Name = "pump", Number = 3 };

            // The clone is a new Sample with the same member values; Sample is the data contract
            // from CoreUtilsSerializationTests.
            var clone = source.JsonClone();

            Assert.NotSame(source, clone);
            Assert.Equal("pump", clone.Name);
            Assert.Equal(3, clone.Number);
        }

        [Fact]
        public void DateConversionsKeepMinAndMaxValues()
        {
            // The extreme values map to the matching extreme in both directions instead of being
            // shifted by the local offset. Null stays null.
            Assert.Equal(DateTime.MaxValue, DateTimeOffset.MaxValue.ToLocalDateTime());
            Assert.Equal(DateTime.MinValue, DateTimeOffset.MinValue.ToLocalDateTime());
            Assert.Equal(DateTime.MaxValue, ((DateTimeOffset?)DateTimeOffset.MaxValue).ToLocalDateTime());
            Assert.Equal(DateTime.MinValue, ((DateTimeOffset?)DateTimeOffset.MinValue).ToLocalDateTime());
            Assert.Null(((DateTimeOffset?)null).ToLocalDateTime());
            Assert.Equal(DateTimeOffset.MaxValue, DateTime.MaxValue.ToLocalDateTimeOffset());
            Assert.Equal(DateTimeOffset.MinValue, DateTime.MinValue.ToLocalDateTimeOffset());
            Assert.Equal(DateTimeOffset.MaxValue, ((DateTime?)DateTime.MaxValue).ToLocalDateTimeOffset());
            Assert.Equal(DateTimeOffset.MinValue, ((DateTime?)DateTime.MinValue).ToLocalDateTimeOffset());
            Assert.Null(((DateTime?)null).ToLocalDateTimeOffset());
        }

        [Fact]
        public void DateConversionsGoThroughLocalTime()
        {
            // The instant is fixed in UTC, and the expected local time comes from the framework,
            // so the test holds in any time zone.
            var utc = new DateTimeOffset(2024, 6, 1, 12, 0, 0, TimeSpan.Zero);
            var local = utc.LocalDateTime;

            Assert.Equal(local, utc.ToLocalDateTime());
            Assert.Equal(local, ((DateTimeOffset?)utc).ToLocalDateTime());
            Assert.Equal(DateTimeKind.Local, utc.ToLocalDateTime().Kind);
            Assert.Equal(utc, local.ToLocalDateTimeOffset());
            Assert.Equal(utc, ((DateTime?)local).ToLocalDateTimeOffset());
        }

        [Fact]
        public void ReplaceUsesEachPairInTurn()
        {
            // Pairs are applied one after another, each on the previous result. Literally, "abc
            // a.c" becomes "abc X" and then "abc Y". As patterns, "a.c" also matches "abc", which
            // gives "X X" and then "Y Y".
            var replacements = new Dictionary<string, string> { ["a.c"] = "X", ["X"] = "Y" };

            Assert.Equal("abc Y", "abc a.c".Replace(replacements));
            Assert.Equal("Y Y", "abc a.c".RegexReplace(replacements));
            Assert.Throws<ArgumentNullException>(() => "x".Replace((Dictionary<string, string>)null));
            Assert.Throws<ArgumentNullException>(() => "x".RegexReplace(null));
        }
    }
}
