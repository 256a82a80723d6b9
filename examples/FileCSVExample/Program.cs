using System;
using System.IO;
using FileCSV;

/// <summary>
/// Writes a header and a few timestamped rows with WriteFile, then reads the numeric samples.csv
/// beside this program back with ReadFile.
/// </summary>
class Program
{
    static void Main()
    {
        string name = Path.Combine(Path.GetTempPath(), "FileCSVExample.txt");
        var log = new WriteFile(name);
        log.AddFileHeared(new[] { "Ambient 0", "Probe 1", "Probe 2" }, 3);
        for (int i = 0; i < 3; i++)
        {
            float[] chan = { 25 + i, 30.5f + i };
            float[] amb = { 21.5f };
            log.AddToFile(ref chan, 2, ref amb, 1);
        }
        Console.WriteLine("Wrote " + log.FileName + ":");
        Console.Write(File.ReadAllText(log.FileName));

        var samples = new ReadFile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "samples.csv"), 2);
        int[] buffer = new int[2];
        int size = 1;
        Console.WriteLine("Read samples.csv:");
        while (samples.Read(ref buffer, ref size))
        {
            Console.WriteLine(buffer[0] / 1000000.0 + "  " + buffer[1] / 1000000.0);
        }
        samples.CloseDataFile();
    }
}
