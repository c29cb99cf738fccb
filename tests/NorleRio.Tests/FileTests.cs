/*
 * Tests the file and directory helpers, the CSV export, the encoder and the message log against
 * real files. xUnit builds a new instance for each test, so each test gets its own folder under
 * the system temp path: the constructor creates it and Dispose deletes it with everything in it.
 * Most tests check that a failing operation returns false, null or an empty result instead of
 * throwing. The library joins paths with backslashes, so under Mono these need the path mapping
 * noted below.
 */
using System;
using System.Data;
using System.IO;
using System.Text;
using NorleRio;
using Xunit;

// The library joins paths with backslashes: run these with MONO_IOMAP=all under Mono.
public class FileTests : IDisposable
{
    /// <summary>
    /// A GUID in "N" format has 32 hex digits and no hyphens, so each instance's folder name is
    /// unique and parallel tests never share files.
    /// </summary>
    readonly string dir = Path.Combine(Path.GetTempPath(), "norlerio" + Guid.NewGuid().ToString("N"));

    public FileTests()
    {
        Directory.CreateDirectory(dir);
    }

    public void Dispose()
    {
        // The recursive delete also removes the backups and copies that tests leave behind.
        Directory.Delete(dir, true);
    }

    /// <summary>
    /// Gives a path inside this test's folder.
    /// </summary>
    string In(string name)
    {
        return Path.Combine(dir, name);
    }

    [Fact]
    public void myFileAndmyDirectory_CreateCopyListAndDelete()
    {
        string sub = In("sub");
        Assert.NotNull(myDirectory.Create(sub));
        Assert.True(myDirectory.Exists(sub));
        string f = Path.Combine(sub, "a.txt");
        myFile.WriteAllText(f, "one", Encoding.UTF8);
        // Copy reports success as a bool; the next assert shows both files are then there.
        Assert.True(myFile.Copy(f, Path.Combine(sub, "b.txt")));
        Assert.Equal(2, myDirectory.GetFiles(sub, "*.txt").Length);
        myFile.Delete(f);
        Assert.False(myFile.Exists(f));
        myFile.Delete(Path.Combine(sub, "b.txt"));
        // The folder is emptied first; the last test shows that deleting a folder that still holds
        // files leaves it in place.
        myDirectory.Delete(sub);
        Assert.False(myDirectory.Exists(sub));
    }

    [Fact]
    public void Move_MakesUniqueNamesWithoutStackingAndOverwrites()
    {
        File.WriteAllText(In("a.txt"), "old");
        File.WriteAllText(In("x.txt"), "1");
        File.WriteAllText(In("y.txt"), "2");
        File.WriteAllText(In("z.txt"), "3");
        // a.txt exists and the third argument is true, so the move does not overwrite and picks
        // a_1.txt instead.
        Assert.EndsWith("a_1.txt", myFile.Move(In("x.txt"), In("a.txt"), true));
        // a.txt is still there, so this gives a_2.txt and not a_1_1.txt; the counter is applied to
        // the target name each time and not added to the last result.
        Assert.EndsWith("a_2.txt", myFile.Move(In("y.txt"), In("a.txt"), true));
        Assert.Equal("2", File.ReadAllText(In("a_2.txt")));
        // The fourth argument true overwrites a.txt, so it now holds z's text.
        myFile.Move(In("z.txt"), In("a.txt"), false, true);
        Assert.Equal("3", File.ReadAllText(In("a.txt")));
    }

    [Fact]
    public void BackUpCopyAndDirectories_FailQuietly()
    {
        File.WriteAllText(In("a.txt"), "data");
        // BackUp copies the file under the next free numbered name and returns that path.
        Assert.EndsWith("a_1.txt", myFile.BackUp(In("a.txt")));
        Assert.Equal("data", File.ReadAllText(In("a_1.txt")));
        // A missing file is not copied, and BackUp returns the path it was given.
        Assert.Equal(In("none.txt"), myFile.BackUp(In("none.txt")));
        Assert.False(myFile.Copy(In("none.txt"), In("b.txt")));
        // Writing into a folder that does not exist returns false and does not throw.
        Assert.False(myFile.WriteAllText(Path.Combine(In("nodir"), "b.txt"), "x", Encoding.UTF8));
        // A failed move returns null.
        Assert.Null(myFile.Move(In("a.txt"), Path.Combine(In("nodir"), "a.txt"), false));
        Assert.Empty(myDirectory.GetFiles(In("nodir")));
        // dir still holds a.txt and a_1.txt, so the delete quietly does nothing.
        myDirectory.Delete(dir);
        Assert.True(myDirectory.Exists(dir));
    }

    [Fact]
    public void ExportCSV_WritesHeaderAndRowsAndReturnsTheFileName()
    {
        // Row 2 holds a database null, and row 3 holds a comma, double quotes and a newline, which
        // all need CSV quoting.
        DataTable t = new DataTable();
        t.Columns.Add("a", typeof(int));
        t.Columns.Add("b");
        t.Rows.Add(1, "x");
        t.Rows.Add(2, DBNull.Value);
        t.Rows.Add(3, "y, \"z\"\nw");
        // The returned name is combined with the folder to read the file back.
        string name = Export.ExportCSV(t, dir);
        Assert.EndsWith(".csv", name);
        // A null becomes an empty field. The third value is wrapped in quotes with each inner
        // quote doubled, and its newline makes ReadAllLines split it into "3,\"y, \"\"z\"\"" and
        // "w\"".
        Assert.Equal(new[] { "a,b", "1,x", "2,", "3,\"y, \"\"z\"\"", "w\"" }, File.ReadAllLines(In(name)));
    }

    [Fact]
    public void ExportCSV_ToAMissingFolderReturnsNull()
    {
        Assert.Null(Export.ExportCSV(new DataTable(), In("nodir")));
    }

    [Fact]
    public void Encoder_RoundTripsDecryptKeepsBadInputEncryptGivesNull()
    {
        // Encrypt and Decrypt with no key arguments use a built-in one, and the text round-trips.
        string enc = myEncoder.Encrypt("secret text");
        Assert.NotEqual("secret text", enc);
        Assert.Equal("secret text", myEncoder.Decrypt(enc));
        Assert.Equal("abc", myEncoder.Decrypt(myEncoder.Encrypt("abc", "pw", "salty"), "pw", "salty"));
        // Decrypting with another password does not give back the plain text.
        Assert.NotEqual("abc", myEncoder.Decrypt(myEncoder.Encrypt("abc", "pw"), "other"));
        // Input that is not base64 comes back unchanged.
        Assert.Equal("not base64!", myEncoder.Decrypt("not base64!"));
        // With a two-character salt, Encrypt returns null.
        Assert.Null(myEncoder.Encrypt("abc", "pw", "ab"));
    }

    [Fact]
    public void MessLog_WritesStampedLinesToTodaysFile()
    {
        // A GUID file name keeps runs from writing to the same log; GetDtFileName gives the dated
        // file the log writes to.
        MessLog log = new MessLog(Guid.NewGuid().ToString("N") + ".log");
        string file = log.GetDtFileName();
        try
        {
            log.Add("hello");
            // AddToLast appends to the line that Add started, so hello and world end up on one
            // stamped line.
            log.AddToLast(" world");
            log.Flush("{0} rows", 3);
            string[] lines = File.ReadAllLines(file);
            // This constructor writes a version line and a "Start Log" line before the messages.
            Assert.StartsWith(".....................  Version - ", lines[0]);
            Assert.EndsWith(" - Start Log", lines[1]);
            Assert.EndsWith(" - hello world", lines[2]);
            Assert.EndsWith(" - 3 rows", lines[3]);
            // The file name ends with the day-of-week number plus one: Sunday is 0, so the name
            // ends in "1.log". Comparing five characters works because the number is always
            // between 1 and 7.
            Assert.Equal(((int)DateTime.Now.DayOfWeek + 1) + ".log", file.Substring(file.Length - 5));
        }
        finally
        {
            // Stops the runtime from calling this log's finalizer later, after the file below has
            // been deleted.
            GC.SuppressFinalize(log);
            File.Delete(file);
        }
    }

    [Fact]
    public void MessLog_WritesByItselfAtMaxItemsAndAppendsLaterBatches()
    {
        // With true as the second argument no header lines are written: after two Adds the file
        // has exactly two lines.
        MessLog log = new MessLog(Guid.NewGuid().ToString("N") + ".log", true);
        string file = log.GetDtFileName();
        try
        {
            // With maxItems at 2, the log writes by itself once two messages are waiting.
            log.maxItems = 2;
            log.Add("a");
            // One message is below the limit, so nothing is written yet.
            Assert.False(File.Exists(file));
            log.Add("b");
            Assert.Equal(2, File.ReadAllLines(file).Length);
            // The earlier lines were already written, so AddToLast starts a new stamped line "c",
            // and Flush appends it as the third line.
            log.AddToLast("c");
            log.Flush();
            string[] lines = File.ReadAllLines(file);
            Assert.Equal(3, lines.Length);
            Assert.EndsWith(" - c", lines[2]);
        }
        finally
        {
            GC.SuppressFinalize(log);
            File.Delete(file);
        }
    }
}
