/*
 * Lenient conversion helpers, plus hex and DataTable utilities. Most object-taking converters
 * return the caller's default for null or DBNull. They parse strings and chars with the target
 * type's TryParse, pass other values to Convert, and turn any exception into the default, so a bad
 * value does not reach the caller as an error. Overloads without a default forward to the full
 * version with zero, false, an empty string or DateTime.MinValue. A DateTime becomes milliseconds
 * (decimal, double) or minutes (int, long) since DateTime.MinValue, and ToDateTime reverses this,
 * reading a double as milliseconds and an int as minutes.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Text;
using System.Globalization;

namespace NorleRio
{
    /// <summary>
    /// Summary description for myConvert
    /// </summary>
    public static class myConvert
    {
        #region - Type Conversion Functions -

        public static string ToString(object o)
        {
            return ToString(o, string.Empty);
        }

        public static string ToString(object o, string def)
        {
            try
            {
                if (o == null || o is System.DBNull) { return def; }
                // Convert.ToString formats numbers and dates with the current culture, so 1.5 can
                // come back as "1,5" on a comma-decimal machine.
                return Convert.ToString(o);
            }
            catch { return def; }
        }


        public static bool ToBoolean(object o)
        {
            return ToBoolean(o, false);
        }

        /// <summary>
        /// Allows for CHAR type conversion
        /// </summary>
        public static bool ToBoolean(object o, bool def)
        {
            try
            {
                if (o == null || o is System.DBNull) { return def; }
                bool b;
                // bool.TryParse accepts "true" or "false" in any case, with surrounding
                // whitespace. "1" and "0" are the only other texts accepted, so "yes" or "2" yield
                // def.
                if (o is string || o is char)
                {
                    string s = (o is char) ? ((char)o).ToString() : (string)o;
                    if(!bool.TryParse(s, out b))
                    {
                        if(s == "1" || s == "0") { b = (s == "1"); }
                        else{ b = def; }
                    }
                    return b;
                }
                else if (o is DateTime) { return def; }
                // Numbers map nonzero to true, so 0.0 gives false and -3 gives true. Types Convert
                // cannot handle throw and fall back to def.
                return Convert.ToBoolean(o);
            }
            catch { return def; }
        }


        public static decimal ToDecimal(object o)
        {
            return ToDecimal(o, 0.0M);
        }

        public static decimal ToDecimal(object o, decimal def)
        {
            try
            {
                if (o == null || o is System.DBNull) { return def; }
                decimal val;
                // Strings are parsed with the current culture; text that does not parse yields def
                // rather than zero.
                if (o is string || o is char)
                {
                    if (!decimal.TryParse((o is char) ? ((char)o).ToString() : (string)o, out val)) { val = def; }
                    return val;
                }
                // Integer division of ticks by 10,000 gives whole milliseconds since
                // DateTime.MinValue and drops any sub-millisecond remainder.
                if (o is DateTime) { return ((DateTime)o).Ticks / TimeSpan.TicksPerMillisecond; }
                return Convert.ToDecimal(o);
            }
            catch { return def; }
        }

        public static double ToDouble(object o)
        {
            return ToDouble(o, 0.0);
        }

        public static double ToDouble(object o, double def)
        {
            try
            {
                if (o == null || o is System.DBNull) { return def; }
                double val;
                if (o is string || o is char)
                {
                    if (!double.TryParse((o is char) ? ((char)o).ToString() : (string)o, out val)) { val = def; }
                    return val;
                }
                // ToDateTime(double) adds this many milliseconds back to MinValue, so a date
                // survives the round trip to millisecond precision.
                if (o is DateTime) { return ((DateTime)o).Ticks / TimeSpan.TicksPerMillisecond; }
                return Convert.ToDouble(o);
            }
            catch { return def; }
        }

        public static int ToInt(object o) { return ToInt32(o, 0); }
        public static int ToInt(object o, int def) { return ToInt32(o, def); }
        public static int ToInt32(object o)
        {
            return ToInt32(o, 0);
        }

        public static int ToInt32(object o, int def)
        {
            try
            {
                if (o == null || o is System.DBNull) { return def; }
                int val;
                if (o is string || o is char)
                {
                    if (!int.TryParse((o is char) ? ((char)o).ToString() : (string)o, out val)) { val = def; }
                    return val;
                }
                // A bool is mapped to 1 or 0 here, before the DateTime and double checks.
                if (o is bool) { return ((bool)o) ? 1 : 0; }
                // Whole minutes since DateTime.MinValue; ToDateTime(int) reads an int back as
                // minutes.
                if (o is DateTime) { return (int)(((DateTime)o).Ticks / TimeSpan.TicksPerMinute); }
                else if (o is double)
                {   // This is how we should do it...
                    // Out-of-range doubles are clamped instead of throwing. NaN fails both
                    // comparisons, makes Convert.ToInt32 throw, and so yields def.
                    if ((double)o >= int.MaxValue) { return int.MaxValue; }
                    if ((double)o <= int.MinValue) { return int.MinValue; }
                }
                // Convert.ToInt32 rounds a double or decimal to the nearest even integer, so 2.5
                // gives 2 and 3.5 gives 4.
                return Convert.ToInt32(o);
            }
            catch { return def; }
        }

        /// <summary>
        /// Packs the first three characters into a number, each taking one base-256 place; shorter
        /// strings are padded on the right with zero places. For example, "AB" gives (65*256 +
        /// 66)*256 = 4276736.
        /// </summary>
        public static long AsciiToInt(object o)
        {
            return AsciiToInt(o, 0);
        }

        public static long AsciiToInt(object o, int def)
        {
            try
            {
                if (o == null || o is System.DBNull) { return def; }
                long val;
                if (o is string || o is char)
                {
                    string s = (o is char) ? ((char)o).ToString() : (string)o;
                    val = 0;
                    int c = 0;
                    foreach (char ch in s)
                    {
                        val *= 256;
                        val += ch;
                        // Counting stops after the third character, so "ABCD" gives the same value
                        // as "ABC".
                        if (++c > 2) { break; }
                    }
                    // Missing places are filled with zero, so a shorter string is shifted left
                    // rather than right-aligned; an empty string gives 0.
                    while (c < 3)
                    {
                        val *= 256;
                        c++;
                    }

                    return val;
                }
                // Non-text values, numbers included, are not converted and yield def.
                return def;
            }
            catch { return def; }
        }

        public static byte ToByte(object o)
        {
            return ToByte(o, 0);
        }

        public static byte ToByte(object o, byte def)
        {
            try
            {
                if (o == null || o is System.DBNull) { return def; }
                byte val;
                // Only strings are parsed. A char falls through to Convert.ToByte, which takes its
                // character code, so '5' gives 53; a code above 255 throws and yields def.
                if (o is string)
                {
                    if (!byte.TryParse((string)o, out val)) { val = def; }
                    return val;
                }
                if (o is bool) { return (byte)(((bool)o) ? 1 : 0); }
                if (o is DateTime) { return def; }
               // Values outside 0–255, such as 300 or -1, throw OverflowException and yield def.
               return Convert.ToByte(o);
            }
            catch { return def; }
        }

        public static long ToInt64(object o)
        {
            return ToInt64(o, 0);
        }

        public static long ToInt64(object o, long def)
        {
            try
            {
                if (o == null || o is System.DBNull) { return def; }
                long val;
                if (o is string || o is char)
                {
                    if (!long.TryParse((o is char) ? ((char)o).ToString() : (string)o, out val)) { val = def; }
                    return val;
                }
                if (o is bool) { return ((bool)o) ? 1 : 0; }
                // Whole minutes since DateTime.MinValue, matching ToInt32 but without narrowing to
                // int.
                if (o is DateTime) { return ((DateTime)o).Ticks / TimeSpan.TicksPerMinute; }
                else if (o is double)
                {	// This is how we SHOULD do it...
                    if ((double)o >= long.MaxValue) { return long.MaxValue; }
                    if ((double)o <= long.MinValue) { return long.MinValue; }
                }

               return Convert.ToInt64(o);
            }
            catch { return def; }
        }

        public static DateTime ToDateTime(object o)
        {
            return ToDateTime(o, DateTime.MinValue, string.Empty);
        }

        public static DateTime ToDateTime(object o, DateTime def)
        {
            return ToDateTime(o, def, string.Empty);
        }

        /// <summary>
        /// Date-Time Conversion. NOTE: For Time only conversions @fmt must contain only T's
        /// </summary>
        /// <param name="o">Object to convert from</param>
        /// <param name="def">Default return value if conversion fails</param>
        /// <param name="fmt">If passed in a string, identifies the date-time pattern : yMdhmsT or yMdhmstt ONLY</param>
        /// <returns></returns>
        public static DateTime ToDateTime(object o, DateTime def, string fmt)
        {
            try
            {
                if (o == null || o is System.DBNull) { return def; }
                DateTime val;
                if (o is string)
                {
                    // With a pattern the string must match it exactly. Without one,
                    // DateTime.TryParse reads it in the current culture.
                    if (!string.IsNullOrEmpty(fmt))
                    {
                        // The invariant culture fixes the pattern's meaning, and whitespace is
                        // allowed anywhere. NoCurrentDateDefault gives a time-only pattern the
                        // date 0001-01-01 rather than today.
                        if (!DateTime.TryParseExact((string)o, fmt, CultureInfo.InvariantCulture,
                            DateTimeStyles.AllowLeadingWhite | DateTimeStyles.AllowTrailingWhite | DateTimeStyles.AllowInnerWhite | DateTimeStyles.NoCurrentDateDefault, out val))
                        { val = def; }
                    }
                    else if (!DateTime.TryParse((string)o, out val))
                    { val = def; }
                    return val;
                }
                if (o is double)
                {
                    return DateTime.MinValue.AddMilliseconds((double)o);
                }
                if (o is int)
                {
                    // This reverses ToInt32(DateTime): 60 gives 01:00 on 0001-01-01.
                    return DateTime.MinValue.AddMinutes((int)o);
                }
                if (o is DateTime) { return (DateTime)o; }
                // Other numeric types such as long or decimal are not mapped and yield def.
                return def;
            }
            catch { return def; }
        }

        /// <summary>
        /// Converts 24 hour format time string to DateTime based off a MinValue date OR passed in date
        /// </summary>
        /// <param name="time">24 hr time.  If format is improper returns DateTime.MinValue</param>
        /// <param name="date">If provided as optional parameter it will be the base of the returned DateTime, otherwise MinValue</param>
        public static DateTime ToTime(string time, DateTime date)
        {
            // time should be in 24 hr time.
            string FMT = "HHmm";
            int len;
            // time must not be null: the Contains call sits outside any try, so a null input
            // throws to the caller.
            if (time.Contains(":"))
            {
                len = time.Length;
                time = time.Replace(":", "");
                // Two or more colons removed means seconds are present. "12:34:56" becomes
                // "123456" parsed as HHmmss, while "9:30" becomes "930" parsed as HHmm.
                if ((len - time.Length) > 1) { FMT += "ss"; }
            }
            int fmtLen = FMT.Length;
            // Longer input keeps its rightmost characters: "121530" with no colon becomes "1530".
            // Shorter input is left-padded, so "930" becomes "0930".
            if (time.Length > fmtLen) { time = time.Substring(time.Length - fmtLen); }
            else { time = time.PadLeft(FMT.Length, '0'); }
            // A failed parse returns MinValue, whose TimeOfDay is zero, so bad input produces
            // midnight of the given date.
            DateTime tm = ToDateTime(time, DateTime.MinValue, FMT);
            // Only the date part of date is kept, so any time already in it is replaced.
            return date.Date.Add(tm.TimeOfDay);
        }

        public static byte[] ToByteArray(object o)
        {
            try
            {
                if (o == null || o is System.DBNull) { return null; }
                // The cast succeeds only for a byte[] and returns that same array. Any other type
                // throws InvalidCastException and yields null.
                return (byte[])o;
            }
            catch { return null; }
        }

        #endregion

        #region - Compatible Old Func -
        /// <summary>
        /// Compatibility function for Object Pascal's StrToIntDef
        /// </summary>
        public static int StrToIntDef(string s, int def)
        {
            return ToInt32(s, def);
        }

        /// <summary>
        /// Compatibility function for Object Pascal's StrToFloatDef
        /// </summary>
        public static double StrToFloatDef(string s, double def)
        {
            return ToDouble(s, def);
        }

        /// <summary>
        /// Compatibility function for Object Pascal's StrToDateDef
        /// </summary>
        public static DateTime StrToDate(string s)
        {
            // With an empty format this takes the culture-dependent TryParse path, and a failure
            // gives DateTime.MinValue.
            return ToDateTime(s, DateTime.MinValue, string.Empty);
        }

        /// <summary>
        /// Compatibility function for Object Pascal's StrToDateDef when fmt needed
        /// </summary>
        public static DateTime StrToDate(string s, string fmt)
        {
            return ToDateTime(s, DateTime.MinValue, fmt);
        }
        #endregion

        #region - Methods converting byte[] <==> string -

        /// <summary>
        /// Converts a byte array to an ascii string showing hex output
        /// </summary>
        public static string ByteArrayToString(byte[] abData)
        {
            // Two uppercase hex digits per byte, so {0x0A, 0xFF} gives "0AFF". A null array
            // throws.
            StringBuilder sb = new StringBuilder(abData.Length * 2);
            for (int i = 0; i < abData.Length; i++) { sb.AppendFormat("{0:X2}", abData[i]); }
            return sb.ToString();
        }

        /// <summary>
        /// Converts a hex string to a byte array
        /// </summary>
        public static byte[] StringToByteArray(string hex)
        {
            // A trailing odd character is ignored, so "ABC" gives {0xAB}. Non-hex characters count
            // as 0 rather than failing.
            int numberChars = hex.Length / 2;
            byte[] bytes = new byte[numberChars];
            for (int i = 0, j = 0; i < numberChars; i++)
            {
                bytes[i] = (byte)((ParseNibble(hex[j++]) << 4) | (ParseNibble(hex[j++])));
            }
            return bytes;
        }

        /// <summary>
        /// Turns a hex digit into it's numeric value
        /// </summary>
        public static int ParseNibble(char c)
        {
            if (c >= '0' && c <= '9') { return (c - '0'); }
            // Clearing bit 0x20 turns lowercase into uppercase, so 'b' becomes 'B' and returns 11.
            // The following range test rejects anything that is not A–F.
            c = (char)(c & ~32);
            if (c >= 'A' && c <= 'F') { return (c - 'A' + 10); }
            // Any character that is not a hex digit quietly becomes 0.
            return 0;
        }

        public static string HexToString(string hex)
        {
            StringBuilder sb = new StringBuilder();
            int numberChars = hex.Length / 2;
            for (int i = 0, j = 0; i < numberChars; i++)
            {
                // Each pair becomes one char from 0 to 255, so this reverses StringToHex only for
                // text whose characters are all below 256.
                sb.Append((char)((ParseNibble(hex[j++]) << 4) | (ParseNibble(hex[j++]))));
            }
            return sb.ToString();
        }

        public static string StringToHex(string asciiString)
        {
            StringBuilder sb = new StringBuilder();
            // x2 is a minimum width: U+20AC yields four digits, "20ac". Output is lowercase,
            // unlike ByteArrayToString; ParseNibble reads both cases.
            foreach (char ch in asciiString) { sb.AppendFormat("{0:x2}", (uint)ch); }
            return sb.ToString();
        }

        #endregion

        #region - Data Table methods -

        /// <summary>
        /// Converts a DataTable to a 2-D Array of strings, nulls are converted to empty strings
        /// </summary>
        public static string[][] DataTableToStringArray(DataTable dt)
        {
            // A null table gives an empty outer array rather than null.
            List<string[]> aobj = new List<string[]>();
            if (dt != null)
            {
                List<string> cols = new List<string>();
                foreach (DataColumn dc in dt.Columns) { cols.Add(dc.ColumnName); }
                // The first inner array is the header of column names. Each later array lists one
                // row's values in the same column order.
                aobj.Add(cols.ToArray());
                List<string> objs = new List<string>();
                foreach (DataRow dr in dt.Rows)
                {
                    // The list is reused for every row; the ToArray copy at the end of each row
                    // keeps this clear from touching earlier rows.
                    objs.Clear();
                    foreach (string s in cols)
                    {
                        // Missing values come back as DBNull, whose ToString is empty. A failing
                        // ToString puts the exception message into the cell, and a failing column
                        // lookup drops the cell, leaving that row shorter.
                        try
                        {
                            if (dr[s] != null) { try { objs.Add(dr[s].ToString()); } catch (Exception ex) { objs.Add(ex.Message); } }
                            else { objs.Add(""); }
                        }
                        catch { }
                    }
                    aobj.Add(objs.ToArray());
                }
            }
            return aobj.ToArray();
        }

        #endregion
    }
}
