/*
 * Tests the CoreUtils text helpers. Exceptions are written with their inner chain and stack
 * traces, and the first frame of a captured stack trace is skipped. Strings convert to bool,
 * numbers, dates, SQL literals and runtime types, falling back to a default or null when they
 * cannot be read, with a flag that makes String2DataType throw instead.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.CompilerServices;
using Foundry.Shared;
using Xunit;

namespace Foundry.Tests
{
    public class CoreUtilsTextTests
    {
        /// <summary>
        /// Both exceptions are really thrown and caught, so they carry stack traces that name this
        /// method.
        /// </summary>
        private static Exception Thrown()
        {
            try
            {
                try
                {
                    throw new ArgumentException("inner");
                }
                catch (Exception inner)
                {
                    throw new InvalidOperationException("outer", inner);
                }
            }
            catch (Exception ex)
            {
                return ex;
            }
        }

        [Fact]
        public void ExceptionsAreWrittenWithTheirInnerChain()
        {
            var ex = Thrown();

            var full = CoreUtils.Exception2String(ex);
            // Each level is written as "Exception:" or "Inner Exception:" plus the type name, then
            // "Message:" on the next line.
            Assert.Contains("Exception:System.InvalidOperationException" + Environment.NewLine + "Message:outer", full);
            Assert.Contains("Inner Exception:System.ArgumentException" + Environment.NewLine + "Message:inner", full);
            Assert.Contains("Stack trace:", full);
            Assert.Contains(nameof(Thrown), full);

            var simple = CoreUtils.SimpleException2String(ex);
            // The simple form has the same chain, starting with a line break, and no stack trace.
            Assert.Equal(Environment.NewLine + "Exception:System.InvalidOperationException" + Environment.NewLine + "Message:outer" +
                         Environment.NewLine + "Inner Exception:System.ArgumentException" + Environment.NewLine + "Message:inner", simple);
            Assert.Equal("outer" + Environment.NewLine + "inner", CoreUtils.SimpleException2MessageString(ex));
            // Gives the inner exception's message, or the exception's own message when there is no
            // inner one.
            Assert.Equal("inner", CoreUtils.InnerException2String(ex));
            Assert.Equal("outer", CoreUtils.InnerException2String(new Exception("outer")));
        }

        [Fact]
        public void NullExceptionsGiveUnknown()
        {
            Assert.Equal("Exception: Unknown [null]", CoreUtils.Exception2String(null));
            Assert.Equal("Exception: Unknown [null]", CoreUtils.SimpleException2String(null));
            Assert.Equal("Unknown [null]", CoreUtils.SimpleException2MessageString(null));
            Assert.Equal("Exception: Unknown [null]", CoreUtils.InnerException2String(null));
        }

        /// <summary>
        /// No inlining keeps Capture as a separate frame, so the check that it is absent shows that
        /// the frame that built the trace was skipped.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static StackTrace Capture()
        {
            return new StackTrace();
        }

        [Fact]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void StackTraceSkipsTheFrameThatBuiltIt()
        {
            var text = CoreUtils.StackTrace2String(Capture());

            // The text starts with two line breaks and a "Stack Trace:" header.
            Assert.StartsWith(Environment.NewLine + Environment.NewLine + "Stack Trace:", text);
            Assert.Contains("Foundry.Tests.CoreUtilsTextTests." + nameof(StackTraceSkipsTheFrameThatBuiltIt) + "()", text);
            Assert.DoesNotContain(nameof(Capture), text);
            Assert.Throws<ArgumentNullException>(() => CoreUtils.StackTrace2String(null));
        }

        /// <summary>
        /// The true spellings win over a false default, and "no" or whitespace gives false over a
        /// true default. Only the empty string, or null, falls back to the default.
        /// </summary>
        [Theory]
        [InlineData("yes", false, true)]
        [InlineData("On", false, true)]
        [InlineData("t", false, true)]
        [InlineData("1", false, true)]
        [InlineData("no", true, false)]
        [InlineData(" ", true, false)]
        [InlineData("", true, true)]
        [InlineData(null, false, false)]
        public void String2BoolKnowsTrueSpellings(string source, bool defaultValue, bool expected)
        {
            Assert.Equal(expected, CoreUtils.String2Bool(source, defaultValue));
        }

        /// <summary>
        /// The text is trimmed, and a sign and a group separator are accepted. A currency symbol is
        /// refused, and 99999999999 is above the int maximum of 2147483647, so both give the
        /// default 9.
        /// </summary>
        [Theory]
        [InlineData("42", 42)]
        [InlineData(" -7 ", -7)]
        [InlineData("+1,000", 1000)]
        [InlineData("$5", 9)]
        [InlineData("abc", 9)]
        [InlineData("99999999999", 9)]
        [InlineData("", 9)]
        public void String2IntFallsBackToDefault(string source, int expected)
        {
            Assert.Equal(expected, CoreUtils.String2Int(source, 9));
        }

        /// <summary>
        /// The same 99999999999 fits in a long.
        /// </summary>
        [Theory]
        [InlineData("99999999999", 99999999999)]
        [InlineData(" -5 ", -5)]
        [InlineData("x", 9)]
        [InlineData(null, 9)]
        public void String2Int64FallsBackToDefault(string source, long expected)
        {
            Assert.Equal(expected, CoreUtils.String2Int64(source, 9));
        }

        /// <summary>
        /// Expected values are strings because decimal cannot be an attribute argument. A sign or a
        /// leading space gives the default 9, and ".5" reads as 0.5.
        /// </summary>
        [Theory]
        [InlineData("1.25", "1.25")]
        [InlineData(".5", "0.5")]
        [InlineData("-5", "9")]
        [InlineData(" 5", "9")]
        [InlineData("1.2.3", "9")]
        public void String2DecimalReadsUnsignedValues(string source, string expected)
        {
            Assert.Equal(decimal.Parse(expected, CultureInfo.InvariantCulture), CoreUtils.String2Decimal(source, 9));
        }

        /// <summary>
        /// As for decimal, a sign gives the default.
        /// </summary>
        [Theory]
        [InlineData("2.5", 2.5)]
        [InlineData(".5", 0.5)]
        [InlineData("-1", 9)]
        [InlineData("x", 9)]
        public void String2DoubleReadsUnsignedValues(string source, double expected)
        {
            Assert.Equal(expected, CoreUtils.String2Double(source, 9));
        }

        /// <summary>
        /// The text is read as year, month and day. The worked rows show 1800 coming back as 1900,
        /// and month 13 with day 45 becoming 12 and 31. February 31 gives null, and so do short or
        /// empty text.
        /// </summary>
        [Theory]
        [InlineData("20230415", "2023-04-15")]
        [InlineData("18000102", "1900-01-02")]
        [InlineData("20231345", "2023-12-31")]
        [InlineData("20230231", null)]
        [InlineData("2023", null)]
        [InlineData("", null)]
        public void String2DateTimeReadsYearMonthDay(string source, string expected)
        {
            var date = CoreUtils.String2DateTime(source);

            Assert.Equal(expected, date?.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
        }

        [Fact]
        public void String2DateTimeWithFormatReportsFailure()
        {
            // With a format, success is reported through the return value, and the date comes out
            // through the out argument.
            Assert.True(CoreUtils.String2DateTime("15/04/2023", "dd/MM/yyyy", out var date));
            Assert.Equal(new DateTime(2023, 4, 15), date);
            Assert.True(CoreUtils.String2DateTime("04/15/2023", null, out date));
            Assert.Equal(new DateTime(2023, 4, 15), date);
            Assert.False(CoreUtils.String2DateTime("garbage", "dd/MM/yyyy", out date));
            // Empty text counts as success, and the date is the current time.
            Assert.True(CoreUtils.String2DateTime("", "dd/MM/yyyy", out date));
            Assert.True((DateTime.Now - date).Duration() < TimeSpan.FromMinutes(1));
        }

        /// <summary>
        /// Text is trimmed, each single quote is doubled and the whole is wrapped in quotes, while
        /// null gives two quotes. Numeric type names are matched without regard to case and written
        /// unquoted. "x" as INT16 becomes 0.
        /// </summary>
        [Theory]
        [InlineData(" O'Neil ", null, "'O''Neil'")]
        [InlineData(null, null, "''")]
        [InlineData("12", "Int32", "12")]
        [InlineData("x", "INT16", "0")]
        [InlineData("99999999999", "Int64", "99999999999")]
        [InlineData("1.5", "Decimal", "1.5")]
        [InlineData("2.5", "double", "2.5")]
        [InlineData("a'b", "String", "'a''b'")]
        public void String2SqlStringQuotesTextOnly(string source, string sourceType, string expected)
        {
            Assert.Equal(expected, CoreUtils.String2SqlString(source, sourceType));
        }

        /// <summary>
        /// The text is trimmed for int and string, a char takes the first character, and bool
        /// accepts "yes". Text that cannot be converted, or null, gives null.
        /// </summary>
        [Theory]
        [InlineData(" 42 ", typeof(int), 42)]
        [InlineData("99999999999", typeof(long), 99999999999)]
        [InlineData("7", typeof(short), (short)7)]
        [InlineData("7", typeof(byte), (byte)7)]
        [InlineData("2.5", typeof(double), 2.5)]
        [InlineData("2.5", typeof(float), 2.5f)]
        [InlineData("xy", typeof(char), 'x')]
        [InlineData(" text ", typeof(string), "text")]
        [InlineData("yes", typeof(bool), true)]
        [InlineData("abc", typeof(int), null)]
        [InlineData("abc", typeof(Guid), null)]
        [InlineData(null, typeof(int), null)]
        public void String2DataTypeConvertsByTypeName(string source, Type type, object expected)
        {
            Assert.Equal(expected, CoreUtils.String2DataType(source, type));
        }

        [Fact]
        public void String2DataTypeReadsDatesAndRaisesWhenAsked()
        {
            // With the raise flag true, a failed conversion throws FormatException instead of
            // giving null. The date format is passed as the last argument.
            Assert.Equal(1.5m, CoreUtils.String2DataType("1.5", typeof(decimal)));
            Assert.Equal(new DateTime(2023, 4, 15), CoreUtils.String2DataType("15/04/2023", typeof(DateTime), true, "dd/MM/yyyy"));
            Assert.Throws<FormatException>(() => CoreUtils.String2DataType("abc", typeof(int), true));
            Assert.Throws<FormatException>(() => CoreUtils.String2DataType("abc", typeof(Guid), true));
            Assert.Throws<FormatException>(() => CoreUtils.String2DataType("2023-99", typeof(DateTime), true));
            Assert.Throws<ArgumentNullException>(() => CoreUtils.String2DataType("1", null));
        }

        [Theory]
        [InlineData("01:30:00", true, "01:30:00")]
        [InlineData("", true, null)]
        [InlineData("bad", false, null)]
        public void UserString2TimeSpanGivesMinValueWithoutAValue(string source, bool expected, string expectedSpan)
        {
            // Empty text succeeds, and bad text fails. In both cases the out value is
            // TimeSpan.MinValue.
            Assert.Equal(expected, CoreUtils.UserString2TimeSpan(source, out var timeSpan));
            Assert.Equal(expectedSpan == null ? TimeSpan.MinValue : TimeSpan.Parse(expectedSpan, CultureInfo.InvariantCulture), timeSpan);
        }
    }
}
