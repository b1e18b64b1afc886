// The phone's console: prints the screen, reads one command a line from standard input until quit.
using System;

namespace PhoneDevice
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            using (var phone = new Phone())
            {
                phone.Ask = question => { Console.Write(question); return Console.ReadLine(); };
                Console.WriteLine(phone.Start(args));
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    if (line.Trim() == "quit") break;
                    if (line.Trim().Length == 0) continue;
                    Console.WriteLine(phone.Run(line));
                    if (phone.IsClosed) break;
                }
            }
            return 0;
        }
    }
}
