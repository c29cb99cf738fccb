/*
 * Runs SqlStmt against the "MainConn" connection string in the test .config, so the database must
 * already be running. The tests check that errors come back as false with LastError set and
 * logged, that an unknown connection name only fails when the first statement runs, and that bound
 * parameters are dropped after each statement.
 */
using System;
using System.IO;
using NorleRio;
using Xunit;

// These run on the database stand-in: start it first with stubs/oracle-standin.sh.
public class SqlStmtTests
{
    [Fact]
    public void FailingStatement_ReturnsFalseSetsLastErrorAndLogsUntilAGoodOne()
    {
        // With true, the log writes no header, so the logged error is the file's first line.
        MessLog log = new MessLog(Guid.NewGuid().ToString("N") + ".log", true);
        string file = log.GetDtFileName();
        SqlStmt stmt = new SqlStmt("MainConn");
        stmt.Mess = log;
        try
        {
            Assert.False(stmt.DoSQL("SELECT * FROM no_such_table"));
            Assert.Contains("no_such_table", stmt.LastError);
            Assert.EndsWith(" - " + stmt.LastError, File.ReadAllLines(file)[0]);
            // DoSQL clears LastError at the start, so a good statement after a bad one leaves it
            // empty.
            Assert.True(stmt.DoSQL("SELECT 1 AS one FROM dual"));
            Assert.Equal(string.Empty, stmt.LastError);
            Assert.Equal(1, stmt.ifetch("one"));
        }
        finally
        {
            stmt.Close();
            GC.SuppressFinalize(log);
            File.Delete(file);
        }
    }

    [Fact]
    public void UnknownConnectionName_FailsAtTheFirstStatementNotInTheConstructor()
    {
        // The constructor only stores the name; the config lookup and its error happen inside the
        // first DoSQL, which catches them.
        SqlStmt stmt = new SqlStmt("NoSuchConn");
        Assert.False(stmt.DoSQL("SELECT 1 FROM dual"));
        Assert.Contains("NoSuchConn", stmt.LastError);
        // No connection was ever created, so Close does nothing here.
        stmt.Close();
    }

    [Fact]
    public void AddedParametersGoWithTheNextStatementOnly()
    {
        SqlStmt stmt = new SqlStmt("MainConn");
        try
        {
            // The value mixes a quote, a backslash and a brace placeholder, so both quoting and
            // the string.Format step in DoSQLFormat are tested. The random suffix keeps rows from
            // different runs apart.
            string acct = "p'\\{0}" + Guid.NewGuid().ToString("N").Substring(0, 10);
            SqlHelper q = new SqlHelper(SqlHelper.dbType.Oracle);
            stmt.Add(q, "account", acct);
            // An INSERT returns no rows, so DoSQL returns false; the empty LastError is what shows
            // it worked.
            Assert.False(stmt.DoSQL(q.BuildInsert("INSERT INTO winxmit")));
            Assert.Equal(string.Empty, stmt.LastError);
            // FixUp doubles the quote before the value is formatted into the literal.
            Assert.True(stmt.DoSQLFormat("SELECT * FROM winxmit WHERE account = '{0}'", SqlHelper.FixUp(acct)));
            // The helper is filled from the current row, and the next assert shows it rebuilds the
            // account value with its quote doubled again.
            SqlHelper copy = new SqlHelper(stmt);
            Assert.Equal("INSERT INTO t (account) VALUES ('" + SqlHelper.FixUp(acct) + "')", copy.BuildInsert("INSERT INTO t"));
            // The parameter list is cleared after each statement, so @account is no longer bound
            // and this one fails.
            Assert.False(stmt.DoSQL("SELECT @account AS a FROM dual"));
            Assert.NotEqual(string.Empty, stmt.LastError);
        }
        finally
        {
            stmt.Close();
        }
    }
}
