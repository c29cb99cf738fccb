/*
 * Builds SQL text from column and value pairs held in three parallel lists: names, values as text
 * or IN lists, and a quote flag for each value. WHERE clauses can also carry a comparison operator
 * for each position. Callers fill the lists through the Add, Change and AddDiff families, which
 * turn blanks into null and pass names and values through CheckCols and CheckVals. They then call
 * BuildInsert, BuildUpdate, BuildWhere or BuildValues, which quote and escape through FixUpEx. The
 * dbType changes bracketing, date literals, current-time functions and identity queries, so set it
 * before adding columns.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Collections;

namespace NorleRio
{
    public class SqlHelper
    {
        /// <summary>
        /// Stored names are lowercased and, for SqlServer, bracketed when reserved. Index i here
        /// matches index i in ValueList and QuotedList, and each add or remove keeps the three
        /// lists the same length.
        /// </summary>
        private List<string> ColumnList = new List<string>();
        /// <summary>
        /// Holds SQL text that has already been trimmed, normalised and length-checked, or an
        /// ArrayList for an IN list, which only BuildWhere renders as a list.
        /// </summary>
        private List<object> ValueList = new List<object>();
        /// <summary>
        /// True makes the builders wrap the value in single quotes and escape it; false writes it
        /// verbatim, as for numbers, null and function calls such as GETDATE().
        /// </summary>
        private List<bool> QuotedList = new List<bool>();
        /// <summary>
        /// Holds BuildWhere operators by column position. The list may be shorter than ColumnList,
        /// and any missing position means '='.
        /// </summary>
        private List<string> CompareList = new List<string>();
        public enum dbType { SqlServer, Oracle, Access, DBF, Firebird };
        /// <summary>
        /// Defaults to SqlServer, the enum's first member, when no type is given to the
        /// constructor.
        /// </summary>
        private dbType DataSource;
        /// <summary>
        /// Receives CheckVals errors through Log; when it is null, those messages are dropped.
        /// </summary>
        public MessLog mess;

        /// <summary>
        /// Length limits for CheckVals: a lowercased column name here pairs with the maximum
        /// character count at the same index in LengthList.
        /// </summary>
        private List<string> FieldList = new List<string>();
        private List<int> LengthList = new List<int>();
        /// <summary>
        /// Digit limits for CheckVals, keyed by lowercased column name: -1 requires an integer, and
        /// any other number caps the digits before the decimal point.
        /// </summary>
        private Dictionary<string, int> DecimalDict = new Dictionary<string, int>();

        /// <summary>
        /// When true, Add appends a column even if the name is already present, so a WHERE clause
        /// can test one column twice, as in a range using &gt;= and &lt;=.
        /// </summary>
        private bool inWhere;

        public SqlHelper()
        {
        }

        public SqlHelper(dbType typ)
        {
            DataSource = typ;
        }

        /// <summary>
        /// Copies each name from stmt.rdrFields() with the value stmt.ofetch gives for it. Each
        /// value goes through the object overload, which types, quotes or nulls it; DataSource
        /// stays SqlServer.
        /// </summary>
        public SqlHelper(SqlStmt stmt)
        {
            foreach (string s in stmt.rdrFields())
            {
                Add(s, stmt.ofetch(s));
            }
        }

        public bool AnyQuery()
        {
            return ColumnList.Count > 0;
        }

        public bool Empty()
        {
            return Empty(string.Empty);
        }

        /// <summary>
        /// Returns true when every value is SQL null, empty text, "0", the empDate text, a zero
        /// number or DateTime.MinValue. The typed cases are reached only for objects loaded through
        /// Clear(fields, values, quotes), since Add stores text. An empty helper counts as empty;
        /// values "null" and "0" give true, while "null" and "5" give false.
        /// </summary>
        public bool Empty(string empDate)
        {
            bool res = true;
            for (int i = 0; i < ColumnList.Count; i++)
            {
                // A null value does not decide res; res keeps the previous column's result, which
                // is true at the start.
                if (ValueList[i].ToString().ToLower() != "null")
                {
                    switch (Type.GetTypeCode(ValueList[i].GetType()))
                    {
                        case TypeCode.DateTime:
                            res = (DateTime)ValueList[i] == DateTime.MinValue;
                            break;
                        case TypeCode.Int32:
                            res = (int)ValueList[i] == 0;
                            break;
                        case TypeCode.Double:
                            res = (double)ValueList[i] == 0.0;
                            break;
                        default:
                            res = string.IsNullOrEmpty(ValueList[i].ToString()) || ValueList[i].ToString() == "0" || ValueList[i].ToString() == empDate;
                            break;
                    }
                }
                // Stops at the first non-empty value so that the false result is kept.
                if (!res) { break; }
            }
            return res;
        }

        /// <summary>
        /// Normalises the name the same way Add stores it, so under SqlServer "Order" is looked up
        /// as "[order]". A column stored before SetDataType changed the type may then not be found.
        /// </summary>
        public int FindIndex(string colName)
        {
            return ColumnList.IndexOf(CheckCols(colName.ToLower()));
        }

        /// <summary>
        /// Returns the stored text for the column, or an empty string when the column is absent.
        /// </summary>
        public string FindValue(string colName)
        {
            int i = FindIndex(colName);
            if (i != -1)
            {
                return (string)ValueList[i];
            }
            return "";
        }

        /// <summary>
        /// Removes the entry from all three parallel lists at the same index; an absent column is
        /// ignored.
        /// </summary>
        public void Remove(string colName)
        {
            int i = FindIndex(colName);
            if (i != -1)
            {
                ColumnList.RemoveAt(i);
                ValueList.RemoveAt(i);
                QuotedList.RemoveAt(i);
            }
        }

        /// <summary>
        /// Core add: trims the value, and turns a blank unquoted value or a null reference into
        /// unquoted SQL null. If the column exists and inWhere is false, nothing changes and the
        /// existing index is returned, so the first value wins; use Change to overwrite. Add("qty",
        /// "  ", false) stores null, while Add("name", "  ", true) stores an empty quoted string.
        /// </summary>
        public int Add(string colName, string value, bool quotes)
        {
            int i = FindIndex(colName);
            if (i == -1 || inWhere)
            {
                string valuetrim;
                if (value != null)
                {
                    valuetrim = value.Trim();
                    if (valuetrim.Length == 0 && quotes == false)
                        valuetrim = "null";
                }
                else
                {
                    valuetrim = "null";
                    quotes = false;
                }

                // CheckVals gets the caller's name rather than the bracketed one, because it looks
                // up limits by the plain lowercase name.
                ColumnList.Add(CheckCols(colName.ToLower()));
                ValueList.Add(CheckVals(valuetrim, colName));
                QuotedList.Add(quotes);
                i = ColumnList.Count - 1;
            }
            return i;
        }

        /// <summary>
        /// Overwrites the value and quote flag of an existing column, using the same normalisation
        /// as Add, or adds the column when it is absent. Either way it returns the column's index.
        /// </summary>
        public int Change(string colName, string value, bool quotes)
        {
            int i = FindIndex(colName);

            if (i == -1)
            {
                i = Add(colName, value, quotes);
            }
            else
            {
                string valuetrim;
                if (value != null)
                {
                    valuetrim = value.Trim();
                    if (valuetrim.Length == 0 && quotes == false)
                        valuetrim = "null";
                }
                else
                {
                    quotes = false;
                    valuetrim = "null";
                }

                ValueList[i] = CheckVals(valuetrim, colName);
                QuotedList[i] = quotes;
            }
            return i;
        }

        public int AddAmount(string colName, double value) {
            int i = FindIndex(colName);

            if (i == -1)
            {
                i = Add(colName, value);
            }
            else
            {
                // add to existing value
                ValueList[i] = (Convert.ToDouble(ValueList[i]) + value).ToString();
            }
            return i;
        }

        /// <summary>
        /// Integer form of AddAmount: the existing text must parse as an Int32, so stored "7" plus
        /// 3 stores "10".
        /// </summary>
        public int AddAmount(string colName, int value) {
            int i = FindIndex(colName);

            if (i == -1)
            {
                i = Add(colName, value);
            }
            else
            {
                // add to existing value
                ValueList[i] = (Convert.ToInt32(ValueList[i]) + value).ToString();
            }
            return i;
        }

        /// <summary>
        /// Quotes the value unless it is null.
        /// </summary>
        public int Change(string colName, string value)
        {
            return Change(colName, value, true);
        }

        public int Change(string colName, int i)
        {
            return Change(colName, i.ToString(), false);
        }

        /// <summary>
        /// Only SqlServer brackets reserved names; every other type leaves the lowercased name
        /// unchanged.
        /// </summary>
        public string CheckCols(string colName)
        {
            if (DataSource == dbType.SqlServer)
                colName = CheckSqlCols(colName);
            return colName;
        }

        /// <summary>
        /// Matches six reserved words exactly and with case, so callers must pass lowercase: "user"
        /// becomes "[user]", while "users" or "User" pass through unchanged.
        /// </summary>
        public static string CheckSqlCols(string colName)
        {
            string [] v = { "order", "desc", "key", "user", "type", "option" };
            foreach (string s in v)
            {
                if (colName == s)
                    return "[" + colName + "]";
            }
            return colName;
        }

        private void Log(string m)
        {
            if (mess != null)
                mess.Flush(m);
        }

        /// <summary>
        /// Applies column limits to any text that is not SQL null. With a length limit, a value in
        /// single quotes is measured without its quotes and cut so both quotes remain: limit 3
        /// turns 'abcdef' into 'abc' and bare abcdef into abc. Otherwise a digit limit from
        /// DecimalDict applies, and a column with neither limit passes unchanged.
        /// </summary>
        public string CheckVals(string v, string colName)
        {
            #region fix length
            string val = v;
            if (val.ToLower() != "null")
            {
                // find column in LengthList
                int ndx = FieldList.IndexOf(colName.ToLower());
                if (ndx >= 0)
                {
                    int len = val.Length;
                    try
                    {
                        if (val.StartsWith("'") && val.EndsWith("'"))
                        {
                            len -= 2;
                            if (len > LengthList[ndx])
                            {
                                val = val.Substring(0, LengthList[ndx] + 1) + "'";
                            }
                        }
                        else if (len > LengthList[ndx])
                        {
                            val = val.Substring(0, LengthList[ndx]);
                        }
                    }
                    catch (Exception e)
                    {
                        Log("Exception! - CheckVals " + e.Message);
                    }
                }
                else
                {
                    int dec = 0;
                    // This branch runs only when the column has no length limit, so digit limits
                    // never combine with length limits.
                    if (DecimalDict.TryGetValue(colName.ToLower(), out dec))
                    {
                        //Decimal
                        v = v.Trim();
                        // Replaces any text that Int32 cannot parse, such as "12.5" or "abc", with
                        // "0".
                        if (dec == -1) //no decimal
                        {
                            try
                            {
                                Convert.ToInt32(v);
                            }
                            catch
                            {
                                val = "0";
                            }
                        }
                        else
                        {
                            //handle "1E+21"
                            int epos = v.IndexOf('E');
                            // Only a positive exponent is checked. With dec 3, "1E+21" becomes
                            // "999"; an exponent that cannot be parsed counts as 0, so the value
                            // is kept.
                            if (epos >= 0)
                            {
                                string s1 = v.Substring(epos + 1);
                                if (s1.Length > 0 && s1[0] == '+')
                                {
                                    int n = 0;
                                    try
                                    {
                                        n = Convert.ToInt32(s1.Substring(1));
                                    }
                                    catch
                                    {
                                        //parse error
                                    }
                                    if (n > dec)
                                    {
                                        val = new String('9', dec);
                                    }
                                }
                            }
                            else
                            {
                                int pn = v.IndexOf('.'); //search for decimal point
                                // With no point the whole value is the integer part.
                                if (pn == -1)
                                {
                                    pn = v.Length;
                                }
                                // Compares the count of characters before the point with the
                                // limit: with dec 3, "12345.6" has its point at 5 and becomes
                                // "999", while "12.5" stays as it is.
                                if (pn > dec)
                                {
                                    val = new String('9', dec);
                                }
                            }
                        }
                    }
                }
            }
            #endregion
            return val;
        }

        /// <summary>
        /// Empties the column, value, quote and operator lists and turns off WHERE mode; DataSource
        /// and the length and digit limits are kept.
        /// </summary>
        public void Clear()
        {
            ColumnList.Clear();
            ValueList.Clear();
            QuotedList.Clear();
            CompareList.Clear();
            inWhere = false;
        }

        /// <summary>
        /// Starts a fresh set that allows repeated columns when where is true.
        /// </summary>
        public void Clear(bool where)
        {
            Clear();
            inWhere = where;
        }

        /// <summary>
        /// Loads prepared lists directly, skipping CheckCols and CheckVals, so names must already
        /// be in the lowercase, bracketed form that FindIndex expects. The three lists need equal
        /// lengths because the builders index QuotedList by value position. fields must hold only
        /// strings and quotes only bools, or ToArray throws InvalidCastException.
        /// </summary>
        public void Clear(ArrayList fields, ArrayList values, ArrayList quotes)
        {
            Clear();
            ColumnList.AddRange((string[])fields.ToArray(typeof(string)));
            ValueList.AddRange((object[])values.ToArray(typeof(object)));
            QuotedList.AddRange((bool[])quotes.ToArray(typeof(bool)));
        }

        /// <summary>
        /// Quotes string values unless they are null.
        /// </summary>
        public int Add(string colName, string value)
        {
            return Add(colName, value, true);
        }

        public int Add(string colName, int i)
        {
            return Add(colName, i.ToString(), false);
        }

        /// <summary>
        /// The number text comes from double.ToString, which follows the current culture's format.
        /// </summary>
        public int Add(string colName, double f)
        {
            return Add(colName, f.ToString(), false);
        }

        public int Add(string colName, Int64 i64)
        {
            return Add(colName, i64.ToString(), false);
        }

        /// <summary>
        /// Stores booleans as unquoted 1 or 0.
        /// </summary>
        public int Add(string colName, bool b)
        {
            if (b)
            {
                return Add(colName, 1);
            }
            return Add(colName, 0);
        }

        /// <summary>
        /// The AddnotEmtpy overloads skip zero, null or empty text and DateTime.MinValue, returning
        /// -1 and leaving the lists untouched. Whitespace-only text still passes and becomes an
        /// empty quoted value.
        /// </summary>
        public int AddnotEmtpy(string colName, double value)
        {
            int i = -1;
            if (value != 0)
                i = Add(colName, value);
            return i;
        }

        public int AddnotEmtpy(string colName, int value)
        {
            int i = -1;
            if (value != 0)
                i = Add(colName, value);
            return i;
        }

        public int AddnotEmtpy(string colName, string value)
        {
            int i = -1;
            if (!string.IsNullOrEmpty(value))
                i = Add(colName, value);
            return i;
        }

        public int AddnotEmtpy(string colName, DateTime value)
        {
            int i = -1;
            if (value != DateTime.MinValue)
                i = Add(colName, value);
            return i;
        }

        /// <summary>
        /// The AddDiff overloads add the column only when stmt has no current row or the fetched
        /// column differs from value. An UPDATE built afterwards therefore holds only changed
        /// columns; -1 means the value was unchanged.
        /// </summary>
        public int AddDiff(string colName, double value, SqlStmt stmt)
        {
            int i = -1;

            if (!stmt.hasData() || value != stmt.dfetch(colName))
            {
                i = Add(colName, value);
            }

            return i;
        }

        public int AddDiff(string colName, int value, SqlStmt stmt)
        {
            int i = -1;

            if (!stmt.hasData() || value != stmt.ifetch(colName))
            {
                i = Add(colName, value);
            }

            return i;
        }

        public int AddDiff(string colName, string value, SqlStmt stmt)
        {
            int i = -1;

            if (!stmt.hasData() || value != stmt.fetch(colName))
            {
                i = Add(colName, value);
            }

            return i;
        }

        public int AddDiff(string colName, DateTime value, SqlStmt stmt)
        {
            int i = -1;

            if (!stmt.hasData() || value != stmt.dtfetch(colName))
            {
                i = Add(colName, value);
            }

            return i;
        }

        /// <summary>
        /// A null row counts as a new record, so the value is passed to Add.
        /// </summary>
        public int AddDiff(string colName, DateTime value, DataRow row)
        {
            int i = -1;

            if (row == null || value != row.dtfetch(colName))
            {
                i = Add(colName, value);
            }

            return i;
        }

        /// <summary>
        /// Stores the database's current-time function unquoted so the server supplies the time:
        /// GETDATE() for SqlServer, SYSDATE for Oracle.
        /// </summary>
        public int AddNow(string colName)
        {
            string v = "";
            switch (DataSource)
            {
                case dbType.SqlServer: v = "GETDATE()"; break;
                case dbType.Oracle: v = "SYSDATE"; break;
                case dbType.Access: v = "GETTIME()"; break;
                case dbType.DBF: v = "DATETIME()"; break;
                case dbType.Firebird: v = "current_timestamp"; break;
                default: v = "NOW()"; break;
            }
            return Add(colName, v, false);
        }

        /// <summary>
        /// MinValue is stored as SQL null. Oracle gets a to_date call from the next overload, DBF
        /// gets a {^yyyy-MM-dd} literal that drops the time, and every other type gets a quoted
        /// yyyy-MM-dd HH:mm:ss string.
        /// </summary>
        public int Add(string colName, DateTime dt)
        {
            if (dt == DateTime.MinValue)
            {
                return Add(colName, "null", false);
            }
            else if (DataSource == dbType.Oracle)
            {
                return Add(colName, dt.ToString("yyyy-MM-dd HH:mm:ss"), "YYYY-MM-DD HH24:MI:SS");
            }
            else if (DataSource == dbType.DBF)
            {
                return Add(colName, "{^" + dt.ToString("yyyy-MM-dd") + "}", false);
            }
            return Add(colName, dt.ToString("yyyy-MM-dd HH:mm:ss"));
        }

        /// <summary>
        /// For Oracle, dt is wrapped unquoted in to_date with the given format mask and placed
        /// inside the quotes as it is. Other types store dt as a quoted string and ignore format.
        /// </summary>
        public int Add(string colName, string dt, string format)
        {
            if (DataSource == dbType.Oracle)
            {
                return Add(colName, "to_date('" + dt + "','" + format + "')", false);
            }
            return Add(colName, dt);
        }

        /// <summary>
        /// Stores the myConvert.ByteArrayToString text with a 0x prefix, unquoted; a null array or
        /// a failed conversion stores SQL null.
        /// </summary>
        public int Add(string colName, byte[] bt)
        {
            string bts = "null";
            try
            {
                if (bt != null)
                {
                    bts = "0x" + myConvert.ByteArrayToString(bt);
                }
            }
            catch
            {
                bts = "null";
            }
            return Add(colName, bts, false);
        }

        public int Add(string colName, List<short> sl)
        {
            return Add(colName, sl.ToArray());
        }

        /// <summary>
        /// Copies the shorts' memory two bytes each in machine byte order, so {1, 2} on a
        /// little-endian machine gives bytes 01 00 02 00.
        /// </summary>
        public int Add(string colName, short[] sa)
        {
            byte[] bt = new byte[sa.Length * 2];
            Buffer.BlockCopy(sa, 0, bt, 0, bt.Length);
            return Add(colName, bt);
        }

        public int Add(string colName, List<byte> bl)
        {
            return Add(colName, bl.ToArray());
        }
        
        /// <summary>
        /// Stores integer lists unquoted; they render as an IN list.
        /// </summary>
        public int Add(string colName, List<int> items)
        {
            return Add(colName, new ArrayList(items), false);
        }

        public int Add(string colName, List<string> items, bool quotes)
        {
            return Add(colName, new ArrayList(items), quotes);
        }

        /// <summary>
        /// Stores the list itself as the value, without CheckVals, for BuildWhere to render as col
        /// in (a,b). Unlike the text Add, it never appends a duplicate, even in WHERE mode.
        /// BuildInsert, BuildValues and DataSize cast each value to string, so they expect no list
        /// values.
        /// </summary>
        public int Add(string colName, ArrayList items, bool quotes)
        {
            int i = FindIndex(colName);

            if (i == -1)
            {
                ColumnList.Add(CheckCols(colName.ToLower()));
                ValueList.Add(items);
                QuotedList.Add(quotes);
                i = ColumnList.Count - 1;
            }
            return i;
        }

        /// <summary>
        /// Sets the BuildWhere operator at position ndx, pads earlier positions with '=', and turns
        /// on WHERE mode; an index past the last column is ignored. The operator is pasted between
        /// name and value with no spaces. With three columns, SetCompare(2, "&gt;=") gives
        /// operators =, =, &gt;= and the text col&gt;=value, while LIKE needs surrounding spaces.
        /// </summary>
        public void SetCompare(int ndx, string Compare)
        {
            if (ndx < ColumnList.Count)
            {
                inWhere = true;
                while (CompareList.Count <= ndx)
                {
                    CompareList.Add("=");
                }
                CompareList[ndx] = Compare;
            }
        }

        public int Add(string colName, ArrayList items)
        {
            return Add(colName, items, true);
        }

        public int SafeAdd(string colName, object o)
        {
            return Add(colName, o);
        }

        public int Add(string colName, object o)
        {
            return Add(colName, o, false);
        }

        /// <summary>
        /// Dispatches on the runtime type to the typed overloads; other value types, such as
        /// decimal or long, go in unquoted through ToString. A null, DBNull, unsupported reference
        /// type or failed conversion becomes SQL null, unless NoNulls is true; then nothing is
        /// added and -1 is returned.
        /// </summary>
        public int Add(string colName, object o, bool NoNulls)
        {
            if (o != null && o != DBNull.Value)
            {
                if (o is string)
                    return Add(colName, (string)o);
                else if (o is DateTime)
                    return Add(colName, (DateTime)o);
                else if (o is int)
                    return Add(colName, (int)o);
                else if (o is double)
                    return Add(colName, (double)o);
                else if (o is bool)
                    return Add(colName, (bool)o);
                else if (o is byte[])
                    return Add(colName, (byte[])o);
                else if (o is List<byte>)
                    return Add(colName, (List<byte>)o);
                else if (o is List<short>)
                    return Add(colName, (List<short>)o);
                else if (o.GetType().IsValueType)
                    try
                    {
                        return Add(colName, o.ToString(), false);
                    }
                    catch
                    {
                        //bad conversion
                    }
            }

            if (!NoNulls)
                return Add(colName, "null", false);
            return -1;
        }

        public int Add(string colName, DataRow dr, string dn)
        {
            return Add(colName, dr, dn, false);
        }

        /// <summary>
        /// Reads dn through ofetch. A null result adds nothing and returns -1; otherwise the object
        /// overload decides quoting and null handling.
        /// </summary>
        public int Add(string colName, DataRow dr, string dn, bool NoNulls)
        {
            int idx = -1;
            object o = dr.ofetch(dn);
            if (o != null)
            {
                idx = Add(colName, o, NoNulls);
            }
            return idx;
        }

        /// <summary>
        /// Returns a copy of the list, so changing it leaves this helper unchanged, though any list
        /// values inside are the same objects.
        /// </summary>
        public ArrayList GetValueList()
        {
            return new ArrayList(ValueList.ToArray());
        }

        public ArrayList GetQuoteList()
        {
            return new ArrayList(QuotedList.ToArray());
        }

        /// <summary>
        /// Affects only later adds and builds; names already stored keep their bracketing.
        /// </summary>
        public void SetDataType(dbType typ)
        {
            DataSource = typ;
        }

        /// <summary>
        /// Builds query text for the last generated key. Oracle reads currval of a sequence named
        /// by tablename; every other type uses SQL Server's IDENT_CURRENT, aliased as field.
        /// </summary>
        public string LastAutoInc(string field, string tablename)
        {
            switch (DataSource)
            {
                case dbType.Oracle: 
                    return string.Format("select {0}.currval as {1} from dual", tablename, field);
                default: 
                    return string.Format("SELECT IDENT_CURRENT(\'{0}\') as {1}", tablename, field);
            }
        }

        //[Sequence]
        public static string NextSequence(string seqName)
        {
            // Uses SQL Server sequence syntax and aliases the column with the sequence's own name,
            // as in SELECT NEXT VALUE FOR seq AS seq.
            return string.Format("SELECT NEXT VALUE FOR {0} AS {0}", seqName);
        }

        public static string CurrentSequence(string seqName)
        {
            // Reads current_value from the sys.sequences catalog, using seqName both as the name
            // literal it matches and as the column alias.
            return string.Format("SELECT current_value AS {0} FROM sys.sequences WHERE name = '{0}'", seqName);
        }

        /// <summary>
        /// Like LastAutoInc, except that the Oracle sequence is tablename plus _id_seq: table
        /// orders and field id give select orders_id_seq.currval as id from dual.
        /// </summary>
        public string LastAutoIncId(string field, string tablename)
        {
            switch (DataSource)
            {
                case dbType.Oracle:
                    return string.Format("select {0}_id_seq.currval as {1} from dual", tablename, field);
                default:
                    return string.Format("SELECT IDENT_CURRENT(\'{0}\') as {1}", tablename, field);
            }
        }

        public static string timeStamp(DateTime date)
        {
            return timeStamp(date, false);
        }

        /// <summary>
        /// Builds the ODBC timestamp escape, with milliseconds when asked: {ts 'yyyy-MM-dd
        /// HH:mm:ss.fff'}.
        /// </summary>
        public static string timeStamp(DateTime date, bool incMs)
        {
            return "{ts '" + date.ToString("yyyy-MM-dd HH:mm:ss" + (incMs ? ".fff" : "")) + "'}";
        }

        /// <summary>
        /// Oracle gets to_date with a fixed mask; any other type gets the ODBC escape without
        /// milliseconds.
        /// </summary>
        public static string timeStamp(DateTime date, dbType dbtype)
        {
            if (dbtype == dbType.Oracle)
            {
                return String.Format("to_date('{0}', 'YYYY-MM-DD HH24:MI:SS')", date.ToString("yyyy-MM-dd HH:mm:ss"));
            }
            return timeStamp(date);
        }

        /// <summary>
        /// For SqlServer, each CR LF pair ends the current quoted literal and concatenates
        /// char(13)+char(10), so a break between a and b renders as 'a'+char(13)+char(10)+'b'. The
        /// result only works inside a single-quoted literal, and a lone CR or LF is left alone.
        /// </summary>
        public string FixCRLF(string Value)
        {
            if (DataSource == dbType.SqlServer)
            {
                //replace char(13)+char(10) for CR+LF
                Value = Value.Replace("\r\n", "'+char(13)+char(10)+'");
            }
            return Value;
        }

        /// <summary>
        /// Doubles single quotes so the text can sit inside a quoted literal: O'Neil becomes
        /// O''Neil.
        /// </summary>
        public static string FixUp(string Value)
        {
            return Value.Replace("'", "''");
        }

        /// <summary>
        /// Quotes are doubled before the CR LF step; otherwise the quotes that step inserts would
        /// be doubled too, and the concatenation would become part of the string.
        /// </summary>
        public string FixUpEx(string Value)
        {
            Value = Value.Replace("'", "''");
            if (DataSource == dbType.SqlServer)
            {
                //replace char(13)+char(10) for CR+LF
                Value = Value.Replace("\r\n", "'+char(13)+char(10)+'");
            }
            return Value;
        }

        /// <summary>
        /// Brackets names that contain a space; CheckCols already bracketed reserved words when
        /// they were stored.
        /// </summary>
        private string FieldFixUp(string Field)
        {
            if (Field.IndexOf(' ') >= 0)
            {
                Field = '[' + Field + ']';
            }
            return Field;
        }

        public string BuildCmd(string table, string suffix)
        {
            return BuildCmd(table, false, string.Empty, suffix, false);
        }

        public string BuildCmd(string table, bool insert, string suffix)
        {
            return BuildCmd(table, insert, string.Empty, suffix, false);
        }

        public string BuildCmd(string table, bool insert, string suffix, bool rowLock)
        {
            return BuildCmd(table, insert, string.Empty, suffix, rowLock);
        }

        /// <summary>
        /// An insert adds an OUTPUT clause before VALUES when output is given, returning
        /// inserted.output, and ignores suffix and rowLock. Otherwise an UPDATE is built with an
        /// optional with (rowlock) hint, with suffix, such as a WHERE clause, placed after the SET
        /// list.
        /// </summary>
        public string BuildCmd(string table, bool insert, string output, string suffix, bool rowLock)
        {
            if (insert)
            {
                string mid = "VALUES";
                if (output != string.Empty)
                    mid = "output inserted." + output + " " + mid;
                return BuildInsert("INSERT INTO " + table, mid);
            }
            return BuildUpdate("UPDATE " + table + (rowLock ? " with (rowlock)" : ""), suffix);
        }


        public string BuildCmd(string table, bool insert)
        {
            return BuildCmd(table, insert, "", false);
        }

        /// <summary>
        /// Renders prefix SET col=val,... followed by suffix after a space; quoted and empty values
        /// are wrapped and escaped, and others are written verbatim. Quoted name O'Neil and
        /// unquoted qty 3, with prefix UPDATE t and suffix WHERE id=1, give UPDATE t SET
        /// name='O''Neil',qty=3 WHERE id=1.
        /// </summary>
        public string BuildUpdate(string prefix, string suffix)
        {
            StringBuilder sb = new StringBuilder(prefix + " SET ");
            for (int i = 0; i < ColumnList.Count; i++)
            {
                if (i != 0)
                {
                    sb.Append(",");
                }
                sb.Append(FieldFixUp(ColumnList[i]) + "=");
                // ToString lets any stored value type render here, unlike the string casts in the
                // other builders.
                string v = ValueList[i].ToString();
                if (QuotedList[i] || v.Length == 0)
                {
                    sb.Append("'" + FixUpEx(v) + "'");
                }
                else
                {
                    sb.Append(v);
                }
            }
            if (suffix.Length > 0)
            {
                sb.Append(" " + suffix);
            }
            return sb.ToString();
        }

        public string BuildUpdate(string prefix)
        {
            return BuildUpdate(prefix, "");
        }

        /// <summary>
        /// Renders prefix (cols) mid (vals) with the same quoting as BuildUpdate, so a quoted x and
        /// a null give INSERT INTO t (a,b) VALUES ('x',null). suffix follows the closing
        /// parenthesis with no space, so it must start with its own separator.
        /// </summary>
        public string BuildInsert(string prefix, string mid, string suffix)
        {
            StringBuilder sb = new StringBuilder(prefix + " (");
            for (int i = 0; i < ColumnList.Count; i++)
            {
                if (i != 0)
                {
                    sb.Append(",");
                }
                sb.Append(FieldFixUp(ColumnList[i]));
            }
            sb.Append(") " + mid + " (");
            for (int i = 0; i < ValueList.Count; i++)
            {
                if (i != 0)
                {
                    sb.Append(",");
                }
                string v = (string)ValueList[i];
                if (QuotedList[i] || v.Length == 0)
                    sb.Append("'" + FixUpEx(v) + "'");
                else
                    sb.Append(v);
            }
            return sb.Append(")" + suffix).ToString();
        }

        public string BuildInsert(string prefix, string mid)
        {
            return BuildInsert(prefix, mid, "");
        }

        public string BuildInsert(string prefix)
        {
            return BuildInsert(prefix, "VALUES", "");
        }

        /// <summary>
        /// Joins the conditions with and. A list value becomes col in (...), with ints unquoted
        /// unless the quote flag is set, and an empty list renders col in (). Other values use the
        /// CompareList operator, defaulting to '='.
        /// </summary>
        public string BuildWhere(string prefix, string suffix)
        {
            string compare;
            StringBuilder sb = new StringBuilder("");
            if (prefix.Length > 0)
            {
                sb.Append(prefix + " ");
            }
            for (int i = 0; i < ColumnList.Count; i++)
            {
                if (i != 0)
                {
                    sb.Append(" and ");
                }

                if (ValueList[i] is ArrayList)
                {
                    ArrayList list = (ArrayList)ValueList[i];
                    string Values = "";
                    for (int ndx = 0; ndx < list.Count; ndx++)
                    {
                        string vv;
                        if (list[ndx] is int)
                            vv = ((int)list[ndx]).ToString();
                        else
                            vv = (string)list[ndx];
                        if (QuotedList[i] || vv.Length == 0)
                        {
                            vv = "'" + FixUpEx(vv) + "'";
                        }
                        if (ndx > 0)
                        {
                            Values += ",";
                        }
                        Values += vv;
                    }
                    sb.Append(FieldFixUp(ColumnList[i]) + " in (" + Values + ")");
                }
                else
                {
                    if (i < CompareList.Count)
                    {
                        compare = CompareList[i];
                    }
                    else
                    {
                        compare = "=";
                    }
                    string v = (string)ValueList[i];
                    // An unquoted null under '=' becomes col is null, because = null never matches
                    // in SQL. Prefix WHERE with acct 'A' and status null gives WHERE acct='A' and
                    // status is null.
                    if (compare == "=" && v.ToLower() == "null" && !QuotedList[i])
                    {
                        compare = " is ";
                    }
                    sb.Append(FieldFixUp(ColumnList[i]) + compare);
                    if (QuotedList[i] || v.Length == 0)
                    {
                        sb.Append("'" + FixUpEx(v) + "'");
                    }
                    else
                    {
                        sb.Append(v);
                    }
                }
            }
            if (suffix.Length > 0)
            {
                sb.Append(" " + suffix);
            }
            return sb.ToString();
        }

        public string BuildWhere()
        {
            return BuildWhere("", "");
        }

        public string BuildWhere(string prefix)
        {
            return BuildWhere(prefix, "");
        }

        /// <summary>
        /// Estimates the rendered size of the values: each length, plus 2 for quoted or empty
        /// values, so quoted abc and unquoted 12 give 7. Column names, separators and doubled
        /// quotes are not counted.
        /// </summary>
        public int DataSize()
        {
            int size = 0;
            for (int i = 0; i < ValueList.Count; i++)
            {
                int vlen = ((string)ValueList[i]).Length;
                if (QuotedList[i] || vlen == 0)
                {
                    vlen += 2;
                }
                size += vlen;
            }
            return size;
        }

        /// <summary>
        /// Renders only the values, separated by a comma and a space, without parentheses, quoted
        /// as in the other builders.
        /// </summary>
        public string BuildValues()
        {
            string vals = "";
            for (int i = 0; i < ValueList.Count; i++)
            {
                if (i != 0)
                {
                    vals += ", ";
                }
                string v = (string)ValueList[i];
                if (QuotedList[i] || v.Length == 0)
                {
                    vals += "'" + FixUpEx(v) + "'";
                }
                else
                {
                    vals += v;
                }
            }
            return vals;
        }

        /// <summary>
        /// Lists stored column names whose value differs from qcmp's value for the same column, or
        /// that qcmp lacks; a null qcmp returns every column. Values are compared as exact strings,
        /// so "1" and "1.0" differ.
        /// </summary>
        public string[] Compare(SqlHelper qcmp)
        {
            List<string> res = new List<string>();
            for (int i = 0; i < ColumnList.Count; i++)
            {
                bool addit = true;
                if (qcmp != null)
                {
                    // Passing a stored name back through FindIndex finds the same column, because
                    // lowercasing and CheckCols leave a name like [order] unchanged.
                    int ndx = qcmp.FindIndex(ColumnList[i]);
                    if (ndx >= 0)
                    {
                        addit = ((string)qcmp.ValueList[ndx]) != ((string)ValueList[i]);
                    }
                }
                if (addit)
                {
                    res.Add(ColumnList[i]);
                }
            }
            return res.ToArray();
        }
    }

    /// <summary>
    /// Binds a parameter on the statement and adds its placeholder as an unquoted value, so the
    /// built SQL refers to the parameter instead of embedding the value.
    /// </summary>
    public static class SqlStmtExt
    {
        public static int Add(this SqlStmt stmt, SqlHelper query, string colName, string bindName, object value)
        {
            // The statement gets the binding even when query already holds the column and returns
            // its existing index.
            stmt.Add(bindName, value);
            return query.Add(colName, bindName, false);
        }

        public static int Add(this SqlStmt stmt, SqlHelper query, string colName, object value)
        {
            // Uses @ plus the column name as the placeholder, so column qty renders in BuildInsert
            // as VALUES (@qty).
            return stmt.Add(query, colName, "@" + colName, value);
        }
    }

    /// <summary>
    /// Builds SQL Server DDL and related statements. A table name with a dot is taken as already
    /// qualified and used as it is; any other name is bracketed.
    /// </summary>
    public static class SqlCommands
    {
        /// <summary>
        /// CreateIndex("ix_a", "orders", "a, b") gives CREATE INDEX [ix_a] ON [orders] (a, b);
        /// fields are inserted exactly as given.
        /// </summary>
        public static string CreateIndex(string name, string table, string fields)
        {
            string ss = @"CREATE INDEX [" + name + "] ON ";
            if (table.Contains("."))
                ss += table;
            else
                ss += "[" + table + "]";
            ss += " (" + fields + ")";
            return ss;
        }

        /// <summary>
        /// Uses the table.index form, so DropIndex("ix_a", "orders") gives DROP INDEX
        /// [orders].[ix_a].
        /// </summary>
        public static string DropIndex(string name, string table)
        {
            string ss = @"DROP INDEX ";
            if (table.Contains("."))
                ss += table;
            else
                ss += "[" + table + "]";
            ss += ".[" + name + "]";
            return ss;
        }

        /// <summary>
        /// Shared by AddColumn and AlterColumn: Alter picks ALTER COLUMN rather than ADD, and
        /// colDesc follows the bracketed column name.
        /// </summary>
        private static string ModifyColumn(string table, string column, string colDesc, bool Alter)
        {
            string s = "ALTER TABLE ";
            if (table.Contains("."))
                s += table;
            else
                s += "[" + table + "]";
            if (Alter)
                s += " ALTER COLUMN ";
            else
                s += " ADD ";
            s += "[" + column + "] " + colDesc;
            return s;
        }

        public static string AddColumn(string table, string column, string colDesc)
        {
            return ModifyColumn(table, column, colDesc, false);
        }

        public static string AlterColumn(string table, string column, string colDesc)
        {
            return ModifyColumn(table, column, colDesc, true);
        }

        /// <summary>
        /// Returns the highest IDColumn value aliased as last; an empty table yields null.
        /// </summary>
        public static string GetMaxID(string table, string IDColumn)
        {
            string s = "SELECT MAX([" + IDColumn + "]) AS last FROM ";
            if (table.Contains("."))
                s += table;
            else
                s += "[" + table + "]";
            return s;
        }

        /// <summary>
        /// SetIdentityInsert("t", true) gives SET IDENTITY_INSERT [t] ON, which allows explicit
        /// values in an identity column.
        /// </summary>
        public static string SetIdentityInsert(string table, bool on)
        {
            string odn = @"SET IDENTITY_INSERT ";
            if (table.Contains("."))
                odn += table;
            else
                odn += "[" + table + "]";
            if (on)
                odn += " ON";
            else
                odn += " OFF";

            return odn;
        }
    }
}
