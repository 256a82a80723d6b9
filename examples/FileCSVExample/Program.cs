using System;
using System.IO;
using FileCSV;

namespace FileCSVExample
{
	/// <summary>
	/// Writes a header and a few timestamped rows with WriteFile, then reads the numeric samples.csv
	/// beside this program back with ReadFile.
	/// </summary>
	public class Program
	{
		public static void Main() {
			string[]	header	= {"Ambient 0", "Probe 1", "Probe 2"};
			float[]		chan	= new float[2];
			float[]		amb		= {21.5f};
			int[]		buffer	= new int[2];
			int			size	= 1;
			int			i;
			WriteFile	log		= new WriteFile(Path.Combine(Path.GetTempPath(), "FileCSVExample.txt"));
			ReadFile	samples	= new ReadFile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "samples.csv"), 2);

			log.AddFileHeared(header, 3);
			for(i =0;i<3;i++) {
				chan[0] = 25 + i;
				chan[1] = 30.5f + i;
				log.AddToFile(ref chan, 2, ref amb, 1);
			}
			Console.WriteLine("Wrote " + log.FileName + ":");
			Console.Write(File.ReadAllText(log.FileName));

			Console.WriteLine("Read samples.csv:");
			while(samples.Read(ref buffer, ref size)) {
				Console.WriteLine(buffer[0] / 1000000.0 + "  " + buffer[1] / 1000000.0);
			}
			samples.CloseDataFile();
		}
	}
}
