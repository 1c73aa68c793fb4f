// Stand-in for the ticket printer device: each printed ticket becomes a text file in the folder TICKET_PRINTER_DIR names (default ./tickets).
using System;
using System.IO;
using System.Threading;

namespace Printer
{
    public static class TicketPrinter
    {
        static int printed;

        public static void Print(string ticket)
        {
            string folder = Environment.GetEnvironmentVariable("TICKET_PRINTER_DIR") ?? "tickets";
            Directory.CreateDirectory(folder);
            int n = Interlocked.Increment(ref printed);
            File.WriteAllText(Path.Combine(folder, $"ticket-{DateTime.Now:yyyyMMdd-HHmmss}-{Environment.ProcessId}-{n:D4}.txt"), ticket);
        }
    }
}
