/*
 * Tests Stage, which writes an object_hdr header row and object_det rows for each file of a folder
 * for an account that must exist in winxmit. Each instance gets a fresh temp folder and a random
 * account name, so tests do not see each other's rows; the shared SqlStmt is closed in Dispose.
 * DoSQL never throws, so the helpers assert an empty LastError after each statement.
 */
using System;
using System.IO;
using NorleRio;
using Xunit;

// These run on the database stand-in: start it first with stubs/oracle-standin.sh.
public class StageTests : IDisposable
{
    /// <summary>
    /// Stage and the helpers share this SqlStmt, and every statement replaces its current row, so
    /// each fetch must follow its query directly.
    /// </summary>
    readonly SqlStmt stmt = new SqlStmt("MainConn");
    readonly string root = Path.Combine(Path.GetTempPath(), "objectd" + Guid.NewGuid().ToString("N"));
    readonly string acct = "t" + Guid.NewGuid().ToString("N").Substring(0, 10);

    public StageTests()
    {
        Directory.CreateDirectory(root);
    }

    public void Dispose()
    {
        stmt.Close();
        Directory.Delete(root, true);
    }

    /// <summary>
    /// Creates a real folder with empty files and a DirInfo whose FileName is the bare folder name
    /// and whose Path is the full path.
    /// </summary>
    DirInfo Folder(string name, params string[] files)
    {
        DirInfo d = new DirInfo();
        d.FileName = name;
        d.Path = Path.Combine(root, name);
        Directory.CreateDirectory(d.Path);
        foreach (string f in files)
            File.WriteAllText(Path.Combine(d.Path, f), "");
        return d;
    }

    void AddAccount(string account)
    {
        // The account is stored in upper case, and the queries below compare it in upper case too.
        stmt.Add("@acct", account.ToUpper());
        stmt.DoSQL("INSERT INTO winxmit (account) VALUES (@acct)");
        Assert.Equal(string.Empty, stmt.LastError);
    }

    Stage Staged(DirInfo d, string account, DateTime start)
    {
        Stage sg = new Stage(stmt, d, account, "Rate Update " + acct, start);
        string msg;
        // On failure, AddObject's message becomes the assert message.
        Assert.True(sg.AddObject(out msg), msg);
        return sg;
    }

    int Count(string sql)
    {
        // Parameters are dropped after every statement, so @name is bound again each time.
        stmt.Add("@name", "Rate Update " + acct);
        stmt.DoSQL(sql);
        Assert.Equal(string.Empty, stmt.LastError);
        // Reads column n of the first row. After the UPDATE there is no row, ofetch gives null and
        // ifetch turns it into 0.
        return stmt.ifetch("n");
    }

    [Fact]
    public void AddObject_WritesHeaderAndDetailsWithRupdateFirst()
    {
        AddAccount(acct);
        Staged(Folder("Obj1", "update.exe", "rupdate.exe"), acct, new DateTime(2027, 1, 4, 15, 20, 0));
        Assert.True(stmt.DoSQLFormat("SELECT * FROM object_hdr WHERE user_acct = '{0}'", acct.ToUpper()));
        Assert.Equal("Rate Update " + acct, stmt.fetch("name"));
        Assert.True(stmt.dtfetch("date_staged") > DateTime.Now.AddMinutes(-5));
        // The header keeps only the date: the 15:20 time is dropped.
        Assert.Equal(new DateTime(2027, 1, 4), stmt.dtfetch("start_date"));
        // The stored folder is a fixed base path followed by the DirInfo's FileName, not the temp
        // path the files are in.
        Assert.Equal(@"c:\inetpub\ftproot\objectd\Obj1", stmt.fetch("object_folder"));
        int id = stmt.ifetch("id");
        // Only one header row exists for the account.
        Assert.False(stmt.dbSkip());
        Assert.True(stmt.DoSQLFormat("SELECT * FROM object_det WHERE hdr_id = {0} ORDER BY seq_no", id));
        // rdrFields gives the column names in the order the reader returned them.
        Assert.Equal(new[] { "hdr_id", "user_acct", "name", "seq_no", "filename" }, stmt.rdrFields());
        // rupdate.exe gets seq_no 1, before update.exe, even though update.exe was created first.
        Assert.Equal("rupdate.exe|1|" + acct.ToUpper(), stmt.fetch("filename") + "|" + stmt.ifetch("seq_no") + "|" + stmt.fetch("user_acct"));
        Assert.True(stmt.dbSkip());
        Assert.Equal("update.exe|2", stmt.fetch("filename") + "|" + stmt.ifetch("seq_no"));
        Assert.False(stmt.dbSkip());
        Assert.False(stmt.hasData());
    }

    [Fact]
    public void AddObject_WithOnlyUpdateExeAndNoStartDate()
    {
        AddAccount(acct);
        // A start date of DateTime.MinValue is stored as a database null.
        Staged(Folder("Obj2", "update.exe"), acct, DateTime.MinValue);
        Assert.True(stmt.DoSQLFormat("SELECT h.start_date, d.filename, d.seq_no FROM object_hdr h, object_det d " +
            "WHERE d.hdr_id = h.id and h.user_acct = '{0}'", acct.ToUpper()));
        Assert.Equal(DBNull.Value, stmt.ofetch("start_date"));
        Assert.Equal("update.exe|1", stmt.fetch("filename") + "|" + stmt.ifetch("seq_no"));
        Assert.False(stmt.dbSkip());
    }

    [Fact]
    public void StagingAgain_ReplacesThePendingObjectButLeavesAReceivedOne()
    {
        AddAccount(acct);
        DirInfo d = Folder("Obj3", "update.exe");
        // Built before anything is staged, so ObjectExists is false here and true after the same
        // folder is staged.
        Stage sg = new Stage(stmt, d, acct, "Rate Update " + acct, DateTime.MinValue);
        Assert.False(sg.ObjectExists);
        Staged(d, acct, DateTime.MinValue);
        Assert.True(sg.ObjectExists);
        // Staging again replaces the pending object, so there is still one header and one detail
        // row.
        Staged(d, acct, DateTime.MinValue);
        Assert.Equal(1, Count("SELECT count(*) AS n FROM object_hdr WHERE name = @name"));
        Assert.Equal(1, Count("SELECT count(*) AS n FROM object_det WHERE name = @name"));
        // Once date_recvd is set the object counts as received, and ObjectExists turns false.
        Count("UPDATE object_hdr SET date_recvd = SYSDATE WHERE name = @name");
        Assert.False(sg.ObjectExists);
        // A received object is left alone, so this adds a second header.
        Staged(d, acct, DateTime.MinValue);
        Assert.Equal(2, Count("SELECT count(*) AS n FROM object_hdr WHERE name = @name"));
        // DeleteObject removes only the pending header and returns 1; the received one remains.
        Assert.Equal(1, sg.DeleteObject());
        Assert.Equal(1, Count("SELECT count(*) AS n FROM object_hdr WHERE name = @name and date_recvd is not null"));
    }

    [Fact]
    public void AddObject_RefusesAFolderWithoutUpdateExeAndAnUnknownAccount()
    {
        string msg;
        DirInfo bare = Folder("Bare", "rupdate.exe");
        // A folder without update.exe is refused before the account is checked.
        Assert.False(new Stage(stmt, bare, acct, "x", DateTime.MinValue).AddObject(out msg));
        Assert.Equal(string.Format("Dir {0} does not contain an update.exe object file", bare.Path), msg);
        Assert.False(new Stage(stmt, Folder("Obj4", "update.exe"), acct, "x", DateTime.MinValue).AddObject(out msg));
        // The unknown account is reported in upper case, and neither refusal is an SQL error, so
        // LastError stays empty and no header is written.
        Assert.Equal(string.Format("Account '{0}' does not exist in the WinXmit table", acct.ToUpper()), msg);
        Assert.Equal(string.Empty, stmt.LastError);
        Assert.False(stmt.DoSQLFormat("SELECT * FROM object_hdr WHERE user_acct = '{0}'", acct.ToUpper()));
    }

    [Fact]
    public void DeleteObject_RemovesHeaderAndDetailsOrEveryAccountsWhenAccountIsEmpty()
    {
        string other = acct + "b";
        AddAccount(acct);
        AddAccount(other);
        DirInfo d = Folder("Obj5", "update.exe", "rupdate.exe");
        Stage sg = Staged(d, acct, DateTime.MinValue);
        Assert.Equal(1, sg.DeleteObject());
        // A second delete finds nothing and returns 0; the detail rows went with the header.
        Assert.Equal(0, sg.DeleteObject());
        Assert.Equal(0, Count("SELECT count(*) AS n FROM object_det WHERE name = @name"));
        Staged(d, acct, DateTime.MinValue);
        Staged(d, other, DateTime.MinValue);
        // An empty account deletes the named object for every account, here 2 headers.
        Assert.Equal(2, new Stage(stmt, d, "", "Rate Update " + acct, DateTime.MinValue).DeleteObject());
        Assert.Equal(0, Count("SELECT count(*) AS n FROM object_hdr WHERE name = @name"));
    }
}
