/*
 * Checks the static myConvert conversions. Null, DBNull and unparsable input give the default
 * argument, or zero or DateTime.MinValue when none is given. The tests also cover which texts
 * count as booleans, clamping of out-of-range numbers, dates stored as minutes or milliseconds,
 * hex text, and turning a DataTable into rows of strings.
 */
using System;
using System.Data;
using NorleRio;
using Xunit;

public class myConvertTests
{
    [Fact]
    public void ConvertsTextAndValues()
    {
        Assert.Equal(42, myConvert.ToInt32("42"));
        Assert.Equal(1.5, myConvert.ToDouble("1.5"));
        Assert.Equal(7L, myConvert.ToInt64(7.0));
        Assert.Equal(2.5M, myConvert.ToDecimal("2.5"));
        Assert.Equal("12", myConvert.ToString(12));
        Assert.True(myConvert.ToBoolean("true"));
        Assert.Equal(new DateTime(2026, 12, 1), myConvert.ToDateTime("2026-12-01"));
    }

    [Fact]
    public void NullDbNullAndBadTextGiveTheDefault()
    {
        // The second argument is the default returned when the text does not parse.
        Assert.Equal(7, myConvert.ToInt32("abc", 7));
        Assert.Equal(0, myConvert.ToInt32(null));
        Assert.Equal(3, myConvert.ToInt32(DBNull.Value, 3));
        Assert.Equal("x", myConvert.ToString(DBNull.Value, "x"));
        Assert.Equal(9.0, myConvert.ToDouble("x1", 9.0));
        Assert.Equal(DateTime.MinValue, myConvert.ToDateTime("not a date"));
        // A long is not turned into a date: 5L gives DateTime.MinValue.
        Assert.Equal(DateTime.MinValue, myConvert.ToDateTime(5L));
        // Plain text is not read as a byte array, so the result is null.
        Assert.Null(myConvert.ToByteArray("text"));
    }

    [Fact]
    public void Booleans_AcceptOneAndZeroOnly()
    {
        Assert.True(myConvert.ToBoolean("1"));
        Assert.False(myConvert.ToBoolean("0", true));
        // Only "1", "0", "true" and similar words are read, so "yes" falls back to the default
        // true; a DateTime does the same.
        Assert.True(myConvert.ToBoolean("yes", true));
        Assert.True(myConvert.ToBoolean(DateTime.Now, true));
        Assert.Equal(1, myConvert.ToInt32(true));
    }

    [Fact]
    public void Numbers_ClampOutOfRangeDoublesAndByteTakesCharCode()
    {
        // 3e10 is outside Int32, so it is clamped to int.MaxValue instead of overflowing.
        Assert.Equal(int.MaxValue, myConvert.ToInt32(3e10));
        Assert.Equal(int.MinValue, myConvert.ToInt32(-3e10));
        Assert.Equal(long.MaxValue, myConvert.ToInt64(1e30));
        Assert.Equal((byte)65, myConvert.ToByte('A'));
        // "300" does not fit in a byte, so the default 4 comes back.
        Assert.Equal((byte)4, myConvert.ToByte("300", 4));
        // "AB" gives (65*256+66)*256 = 16706*256 = 4276736, one extra byte shift after the last
        // character.
        Assert.Equal((65L * 256 + 66) * 256, myConvert.AsciiToInt("AB"));
    }

    [Fact]
    public void Dates_RoundTripThroughMinutesAndMilliseconds()
    {
        // The seconds are zero, so the Int32 form, kept in minutes, round-trips exactly; the
        // double form keeps milliseconds.
        DateTime d = new DateTime(2026, 12, 1, 8, 30, 0);
        Assert.Equal(d, myConvert.ToDateTime(myConvert.ToInt32(d)));
        Assert.Equal(d, myConvert.ToDateTime(myConvert.ToDouble(d)));
        // " 1305 " is trimmed and read as HHmm. The result is 13:05 on DateTime.MinValue's date,
        // not on the date of the default argument.
        Assert.Equal(DateTime.MinValue.AddHours(13).AddMinutes(5),
            myConvert.ToDateTime(" 1305 ", new DateTime(2000, 1, 1), "HHmm"));
        Assert.Equal(d.Date.Add(new TimeSpan(13, 45, 30)), myConvert.ToTime("13:45:30", d));
        // "930" with no colon is read as 9:30 on the given day's date.
        Assert.Equal(d.Date.Add(new TimeSpan(9, 30, 0)), myConvert.ToTime("930", d));
    }

    [Fact]
    public void Hex_ConvertsBothWaysAndReadsNonHexAsZero()
    {
        Assert.Equal("0AFF", myConvert.ByteArrayToString(new byte[] { 0x0A, 0xFF }));
        // "0aff1" has an odd length, so the last nibble is dropped and two bytes come back.
        Assert.Equal(new byte[] { 0x0A, 0xFF }, myConvert.StringToByteArray("0aff1"));
        Assert.Equal(0, myConvert.ParseNibble('g'));
        Assert.Equal("Hi!", myConvert.HexToString(myConvert.StringToHex("Hi!")));
    }

    [Fact]
    public void DataTableToStringArray_PutsHeaderFirstAndNullsAsEmpty()
    {
        DataTable t = new DataTable();
        t.Columns.Add("a");
        t.Columns.Add("b", typeof(int));
        t.Rows.Add("x", DBNull.Value);
        // Row 0 holds the column names, and a database null becomes an empty string.
        string[][] res = myConvert.DataTableToStringArray(t);
        Assert.Equal(new[] { "a", "b" }, res[0]);
        Assert.Equal(new[] { "x", "" }, res[1]);
    }
}
