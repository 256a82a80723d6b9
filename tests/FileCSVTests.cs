/*
 * Tests the FileCSV writer and reader against real files, each test in its own new folder under
 * the temp path from Folder so runs never share files. WriteFile is checked for header and row
 * layout, number format under a comma-decimal culture, append versus replace and the forced .CSV
 * extension; ReadFile for scaling values by a million, reading on where it stopped, switching
 * files and its failure cases.
 */
using System;
using System.Globalization;
using System.IO;
using FileCSV;
using Xunit;

public class FileCSVTests
{
    static string Folder()
    {
        string folder = Path.Combine(Path.GetTempPath(), "filecsv-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        return folder;
    }

    /// <summary>
    /// Runs action in a culture whose decimal separator is a comma.
    /// </summary>
    static void InCommaCulture(Action action)
    {
        CultureInfo culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        // The finally puts the old culture back even when action throws, so a failed assertion
        // doesn't leave later tests in de-DE.
        try { action(); }
        finally { CultureInfo.CurrentCulture = culture; }
    }

    [Fact]
    public void WriteFileWritesTheHeaderThenRowsWithAmbientValuesFirst()
    {
        string name = Path.Combine(Folder(), "log.CSV");
        var file = new WriteFile(name);
        Assert.True(file.AddFileHeared(new[] { "Ambient 0", "A", "B" }, 3));
        float[] chan = { 1.5f, 2.25f };
        float[] amb = { 21f };
        Assert.True(file.AddToFile(ref chan, 2, ref amb, 1));
        string[] lines = File.ReadAllLines(name);
        Assert.Equal(2, lines.Length);
        Assert.Equal("Timestamp,Ambient 0,A,B,", lines[0]);
        // Ambient values come before channel values, every field including the last is followed by
        // a comma, and the timestamp leads the row.
        Assert.EndsWith(",21,1.5,2.25,", lines[1]);
        InCommaCulture(() => file.AddToFile(ref chan, 2, ref amb, 1));
        // de-DE writes 1,5 for 1.5, yet the row still uses a point, so the writer's format doesn't
        // follow the current culture.
        Assert.EndsWith(",21,1.5,2.25,", File.ReadAllLines(name)[2]);
    }

    [Fact]
    public void AppendAddsAfterABlankLineAndOtherwiseTheFileIsReplaced()
    {
        string name = Path.Combine(Folder(), "log.CSV");
        File.WriteAllText(name, "old\n");
        float[] chan = { 3f };
        float[] amb = { };
        var append = new WriteFile(name) { Append = true };
        append.AddToFile(ref chan, 1, ref amb, 0);
        // The appended row is the only line holding ,3, and is mapped to an empty string; the file
        // keeps old, then a blank line, then the row.
        Assert.Equal(new[] { "old", "", "" }, Array.ConvertAll(File.ReadAllLines(name), l => l.Contains(",3,") ? "" : l));
        new WriteFile(name).AddToFile(ref chan, 1, ref amb, 0);
        // Without Append the old file is replaced, and with no header written only the row
        // remains.
        Assert.Single(File.ReadAllLines(name));
    }

    [Fact]
    public void TheFileNameIsForcedToCsv()
    {
        var file = new WriteFile("data.txt");
        Assert.Equal("data.CSV", file.FileName);
        file.FileName = "run.v2/data";
        // Only the file name's own extension is replaced: the dot in the folder run.v2 and a
        // leading dot as in .hidden are kept, and .CSV added.
        Assert.Equal("run.v2/data.CSV", file.FileName);
        file.FileName = @"c:\run.v2\data";
        Assert.Equal(@"c:\run.v2\data.CSV", file.FileName);
        file.FileName = ".hidden";
        Assert.Equal(".hidden.CSV", file.FileName);
    }

    [Fact]
    public void ReadFileScalesByAMillionAndReadsOnWhereTheLastCallStopped()
    {
        string name = Path.Combine(Folder(), "in.csv");
        File.WriteAllText(name, "1.5,2,\n-0.25,3,\n4,5\n");
        var read = new ReadFile(name, 2);
        int[] buffer = new int[2];
        int size = 1;
        Assert.True(read.Read(ref buffer, ref size));
        Assert.Equal(new[] { 1500000, 2000000 }, buffer);
        Assert.True(read.Read(ref buffer, ref size));
        Assert.Equal(new[] { -250000, 3000000 }, buffer);
        // The last field has no comma after it, so it reads as 0.
        Assert.True(read.Read(ref buffer, ref size));
        // Each Read gets size rows of Channels values, each multiplied by 1000000, starting at the
        // line after the previous call's last.
        Assert.Equal(new[] { 4000000, 0 }, buffer);

        // A new name closes the file that was read, so the next call reads the new one.
        File.WriteAllText(name + "2", "7.5,8,\n");
        read.FileName = name + "2";
        // Under de-DE 7.5 still reads as 7500000, so parsing doesn't follow the current culture.
        InCommaCulture(() => Assert.True(read.Read(ref buffer, ref size)));
        Assert.Equal(new[] { 7500000, 8000000 }, buffer);
        read.CloseDataFile();
    }

    [Fact]
    public void ReadFileFailsOnAShortFileAndWithoutANameOrChannelCount()
    {
        string name = Path.Combine(Folder(), "in.csv");
        File.WriteAllText(name, "1,\n2,\n");
        int[] buffer = new int[5];
        int size = 5;
        Assert.False(new ReadFile(name, 1).Read(ref buffer, ref size));
        Assert.Equal(2, size);
        // Asking five rows of one channel from a two-row file returns false, sets size to the 2
        // read and leaves the rest of the buffer at 0.
        Assert.Equal(new[] { 1000000, 2000000, 0, 0, 0 }, buffer);

        size = 1;
        Assert.False(new ReadFile().Read(ref buffer, ref size));
        Assert.False(new ReadFile(name).Read(ref buffer, ref size));
        var named = new ReadFile { FileName = name };
        // A reader lacking a name or a channel count fails; setting Channels later on the named
        // reader is enough, while a file that doesn't exist fails.
        Assert.False(named.Read(ref buffer, ref size));
        named.Channels = 1;
        Assert.True(named.Read(ref buffer, ref size));
        Assert.False(new ReadFile(name + ".none", 1).Read(ref buffer, ref size));
    }
}
