/*
 * Checks the exact SQL text SqlHelper builds for Oracle and for SQL Server: INSERT column and
 * value lists, UPDATE SET lists, and WHERE clauses with IN lists, comparisons and nulls. It also
 * covers quoting, reserved words, blank and null values, repeated columns, dates, and values read
 * from a DataRow. Each test builds its own helper and compares whole strings, so any change in
 * spacing or case breaks them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using NorleRio;
using Xunit;

public class SqlHelperTests
{
    /// <summary>
    /// A fixed timestamp with nonzero seconds, so the rendered date format can be checked down to
    /// the second.
    /// </summary>
    static readonly DateTime When = new DateTime(2026, 12, 1, 8, 30, 5);

    [Fact]
    public void BuildInsert_RendersColumnsAndValues()
    {
        SqlHelper q = new SqlHelper(SqlHelper.dbType.Oracle);
        // The column name is written in lower case, and the quote in the value is doubled.
        q.Add("Name", "O'Brien");
        q.Add("seq_no", 2);
        q.Add("start_date", When);
        // A null string is written as the bare word null, not as quotes.
        q.Add("note", (string)null);
        Assert.Equal("INSERT INTO t (name,seq_no,start_date,note) VALUES ('O''Brien',2," +
            "to_date('2026-12-01 08:30:05','YYYY-MM-DD HH24:MI:SS'),null)", q.BuildInsert("INSERT INTO t"));
    }

    [Fact]
    public void BuildUpdate_RendersSetListAndSuffix()
    {
        SqlHelper q = new SqlHelper(SqlHelper.dbType.Oracle);
        q.Add("name", "x");
        q.Add("qty", 3);
        // A bool is written as 1.
        q.Add("flag", true);
        Assert.Equal("UPDATE t SET name='x',qty=3,flag=1 WHERE id=1", q.BuildUpdate("UPDATE t", "WHERE id=1"));
    }

    [Fact]
    public void BuildWhere_RendersInListsComparisonsAndNull()
    {
        SqlHelper w = new SqlHelper(SqlHelper.dbType.Oracle);
        // After Clear(true) the same column can be added twice, so both qty bounds are kept;
        // outside this mode a repeated column is dropped, as a later test shows.
        w.Clear(true);
        w.Add("id", new List<int> { 1, 2, 3 });
        w.Add("acct", new List<string> { "A", "B'C" }, true);
        // Add returns the item's index, and SetCompare uses it to change that item's operator from
        // the default "=".
        w.SetCompare(w.Add("qty", 5), ">=");
        w.SetCompare(w.Add("qty", 9), "<");
        // In a WHERE clause a null becomes "is null", while in SET and VALUES lists it is "null".
        w.Add("date_recvd", (string)null);
        Assert.Equal("WHERE id in (1,2,3) and acct in ('A','B''C') and qty>=5 and qty<9 and date_recvd is null",
            w.BuildWhere("WHERE"));
    }

    [Fact]
    public void Where_QuotedNullIsComparedAsText()
    {
        SqlHelper w = new SqlHelper(SqlHelper.dbType.Oracle);
        // The word null given as quoted text stays a string literal.
        w.Add("a", "null");
        Assert.Equal("a='null'", w.BuildWhere());
    }

    [Fact]
    public void Quoting_DoublesQuotesAndBracketsReservedWordsForSqlServerOnly()
    {
        Assert.Equal("it''s", SqlHelper.FixUp("it's"));
        SqlHelper ss = new SqlHelper(SqlHelper.dbType.SqlServer);
        // For SQL Server the reserved word user gets brackets, and CR LF is spliced in as
        // char(13)+char(10). The Oracle case below keeps both as they are.
        ss.Add("user", "a'b\r\nc");
        Assert.Equal("INSERT INTO t ([user]) VALUES ('a''b'+char(13)+char(10)+'c')", ss.BuildInsert("INSERT INTO t"));
        SqlHelper ora = new SqlHelper(SqlHelper.dbType.Oracle);
        ora.Add("user", "a\r\nb");
        Assert.Equal("INSERT INTO t (user) VALUES ('a\r\nb')", ora.BuildInsert("INSERT INTO t"));
    }

    [Fact]
    public void Nulls_BlankUnquotedBecomesNullBlankQuotedStaysEmpty()
    {
        SqlHelper q = new SqlHelper(SqlHelper.dbType.Oracle);
        // With false as the third argument a blank value becomes null; by default it stays a
        // quoted empty string, trimmed to ''.
        q.Add("a", "  ", false);
        q.Add("b", "  ");
        q.Add("c", DBNull.Value);
        // -1 means nothing was added, which is why there is no d in the output below.
        Assert.Equal(-1, q.Add("d", DBNull.Value, true));
        // BuildUpdate("") starts with " SET ", which is five characters long, so Substring(5)
        // leaves only the SET list.
        Assert.Equal("a=null,b='',c=null", q.BuildUpdate("").Substring(5));
    }

    [Fact]
    public void SecondAddOfAColumnIsIgnoredOutsideWhere()
    {
        SqlHelper q = new SqlHelper(SqlHelper.dbType.Oracle);
        Assert.Equal(0, q.Add("name", "a"));
        // A second Add of a column, in any letter case, returns the first item's index and keeps
        // the first value; Change is what replaces it.
        Assert.Equal(0, q.Add("NAME", "b"));
        q.Change("name", "c");
        Assert.Equal("SET name='c'", q.BuildUpdate("").Trim());
    }

    [Fact]
    public void OracleDates_UseToDateSysdateAndNullForMinValue()
    {
        SqlHelper q = new SqlHelper(SqlHelper.dbType.Oracle);
        // AddNow writes SYSDATE, and DateTime.MinValue is written as null.
        q.AddNow("date_staged");
        q.Add("start_date", DateTime.MinValue);
        Assert.Equal("INSERT INTO t (date_staged,start_date) VALUES (SYSDATE,null)", q.BuildInsert("INSERT INTO t"));
        // The static timeStamp puts a space after the comma, unlike the inline form in the test at
        // the top.
        Assert.Equal("to_date('2026-12-01 08:30:05', 'YYYY-MM-DD HH24:MI:SS')",
            SqlHelper.timeStamp(When, SqlHelper.dbType.Oracle));
        SqlHelper ss = new SqlHelper(SqlHelper.dbType.SqlServer);
        ss.Add("d", When);
        // SQL Server gets the date as a plain quoted string.
        Assert.Equal("d='2026-12-01 08:30:05'", ss.BuildWhere());
    }

    [Fact]
    public void DataRow_DbNullBecomesNullMissingColumnAddsNothingAndDiffSkipsSameDate()
    {
        DataTable t = new DataTable();
        t.Columns.Add("n", typeof(string));
        t.Columns.Add("d", typeof(DateTime));
        DataRow r = t.Rows.Add(DBNull.Value, When);
        SqlHelper q = new SqlHelper(SqlHelper.dbType.Oracle);
        // A database null in the row gives "n is null".
        q.Add("n", r, "n");
        // A column the row does not have returns -1 and adds nothing.
        Assert.Equal(-1, q.Add("x", r, "missing"));
        // The date equals the row's d value, so AddDiff skips it and returns -1. The row has no d2
        // column, and the next call does add d2.
        Assert.Equal(-1, q.AddDiff("d", When, r));
        q.AddDiff("d2", When.AddDays(1), r);
        Assert.Equal("n is null and d2=to_date('2026-12-02 08:30:05','YYYY-MM-DD HH24:MI:SS')", q.BuildWhere());
    }
}
