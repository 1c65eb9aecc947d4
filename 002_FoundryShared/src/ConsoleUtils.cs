/*
 * Console helpers for printing divider lines and local-time-stamped messages, and for pausing
 * before exit.
 */
using System;
using System.Diagnostics;

namespace Foundry.Shared
{
    public static class ConsoleUtils
    {
        public static void ConsoleWriteDividerLine(int dividerLength = 20)
        {
            Console.WriteLine();
            Console.WriteLine(new string('-', dividerLength));
            Console.WriteLine();
        }

        public static void ConsoleWriteTimestampLine(string value)
        {
            Console.WriteLine($"{DateTime.Now}: {value}");
        }

        public static void WaitPressAnyKeyIfDebug()
        {
            Console.WriteLine();
            Console.WriteLine();

            // Pauses for a key press only when a debugger is attached; otherwise it returns right
            // after the blank lines.
            if (!Debugger.IsAttached)
                return;

            Console.WriteLine("Press any key to exit...");
            Console.ReadKey();
        }
    }
}
