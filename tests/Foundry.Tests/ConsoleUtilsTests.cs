/*
 * Captures console output to check the divider, the timestamp line and that WaitPressAnyKeyIfDebug
 * writes nothing when no debugger is attached.
 */
using System;
using System.IO;
using Foundry.Shared;
using Xunit;

namespace Foundry.Tests
{
    public class ConsoleUtilsTests
    {
        [Fact]
        public void WritesDividerTimestampLineAndReturnsWithoutDebugger()
        {
            // Console.Out is process-wide, so the original writer is put back in the finally block
            // even if a call throws.
            var original = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try
            {
                ConsoleUtils.ConsoleWriteDividerLine(5);
                ConsoleUtils.ConsoleWriteTimestampLine("started");
                ConsoleUtils.WaitPressAnyKeyIfDebug();
            }
            finally
            {
                Console.SetOut(original);
            }

            // The divider of five dashes sits between blank lines, and only line breaks follow the
            // timestamp line. The last empty entry comes from the trailing newline.
            var lines = output.ToString().Split(Environment.NewLine);
            Assert.Equal(new[] { "", "-----", "" }, lines[..3]);
            Assert.EndsWith(": started", lines[3]);
            Assert.Equal(new[] { "", "", "" }, lines[4..]);
        }
    }
}
