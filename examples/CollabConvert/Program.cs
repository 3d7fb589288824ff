/*
 * Reads a vCard or iCalendar file with vFormatter, converts it to the format named by the second
 * argument and prints the text to standard output. The format name is matched without regard to
 * case. The exit code is 2 for a wrong argument count, 1 when an UnauthorizedAccessException is
 * reported as a licence refusal, and 0 on success.
 */
using System;
using System.IO;
using GalsaZa.Collab;

namespace CollabConvert
{
    /// <summary>
    /// Converts a .vcf or .ics file to vCard/iCalendar text, xCard, jCard or hCard.
    /// Usage: CollabConvert input-file vcf|xcard|jcard|hcard
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("Usage: CollabConvert <input .vcf|.ics> <vcf|xcard|jcard|hcard>");
                return 2;
            }
            try
            {
                Formatter reader = new vFormatter();
                Formatter writer = CreateWriter(args[1]);
                using (Stream input = File.OpenRead(args[0]))
                {
                    Console.WriteLine(writer.Serialize(reader.Deserialize(input)));
                }
                return 0;
            }
            catch (UnauthorizedAccessException e)
            {
                Console.Error.WriteLine("Licence refused: " + e.Message);
                return 1;
            }
        }

        private static Formatter CreateWriter(string format)
        {
            switch (format.ToLowerInvariant())
            {
                case "vcf": return new vFormatter();
                case "xcard": return new xFormatter();
                case "jcard": return new jFormatter();
                case "hcard": return new hFormatter();
                // Main catches only UnauthorizedAccessException, so this exception, like any
                // other, ends the process unhandled.
                default: throw new ArgumentException("Unknown format: " + format);
            }
        }
    }
}
