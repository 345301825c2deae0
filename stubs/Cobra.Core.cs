// A stand-in for Cobra.Core, the runtime library of the Cobra language that src/XLcd.cs was first
// written in. No package registry serves it, so this file holds only what the program calls.
using System;

namespace Cobra.Core
{
    [AttributeUsage(AttributeTargets.Parameter)]
    public class NotNullAttribute : Attribute
    {
    }

    public static class CobraCore
    {
        public static void PrintDebuggingTips()
        {
            Console.Error.WriteLine("Debugging tips:");
            Console.Error.WriteLine(" * Run with \"mono --debug\" to get file names and line numbers in stack traces.");
            Console.Error.WriteLine(" * For a DllNotFoundException, MONO_LOG_LEVEL=debug MONO_LOG_MASK=dll shows which native libraries Mono tries.");
            Console.Error.WriteLine(" * Read the exception below from its innermost cause outwards.");
        }
    }
}
