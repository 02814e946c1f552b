// Stand-in for the phone: a console that runs TrainSelectApp as the phone does. One command a line
// on standard input; EOF or quit closes the app.
using System;
using System.IO;

namespace PhoneEmulator
{
    public static class Program
    {
        public static void Main()
        {
            Console.OutputEncoding = System.Text.Encoding.UTF8;
            Phone phone = new Phone();
            Console.Write(phone.Start(Path.Combine(AppContext.BaseDirectory, "IsolatedStore")));
            string line;
            while (!phone.IsClosed && (line = Console.ReadLine()) != null && line.Trim() != "quit")
                if (line.Trim().Length > 0) Console.Write(phone.Run(line));
            phone.Close();
        }
    }
}
