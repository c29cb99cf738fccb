using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.Common;

namespace NorleRio
{
    /// <summary>
    /// Runs SQL on the connection string of the given name in the program's .config; its
    /// providerName picks the ADO.NET provider. A query's rows are read at once and the first is
    /// current. Errors never throw: the statement returns false, LastError holds the message and
    /// Mess logs it.
    /// </summary>
    public class SqlStmt
    {
        private string connName;
        private DbConnection conn;
        private DataTable rows = new DataTable();
        private int rowNo;
        private List<KeyValuePair<string, object>> binds = new List<KeyValuePair<string, object>>();

        public MessLog Mess;

        public string LastError { get; private set; }

        /// <summary>
        /// Only keeps the name; the connection opens at the first statement.
        /// </summary>
        public SqlStmt(string connectionName)
        {
            connName = connectionName;
            LastError = string.Empty;
        }

        private void Open()
        {
            if (conn == null)
            {
                ConnectionStringSettings cs = ConfigurationManager.ConnectionStrings[connName];
                if (cs == null)
                    throw new ConfigurationErrorsException("No connection string named '" + connName + "' in the .config");
                DbConnection c = DbProviderFactories.GetFactory(cs.ProviderName).CreateConnection();
                c.ConnectionString = cs.ConnectionString;
                conn = c;
            }
            if (conn.State != ConnectionState.Open)
                conn.Open();
        }

        /// <summary>
        /// True when the statement returned a row. Parameters added with Add go with this
        /// statement and are then dropped.
        /// </summary>
        public bool DoSQL(string sql)
        {
            rows = new DataTable();
            rowNo = 0;
            LastError = string.Empty;
            try
            {
                Open();
                using (DbCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandText = sql;
                    foreach (KeyValuePair<string, object> b in binds)
                    {
                        DbParameter p = cmd.CreateParameter();
                        p.ParameterName = b.Key;
                        p.Value = b.Value ?? DBNull.Value;
                        cmd.Parameters.Add(p);
                    }
                    using (DbDataReader rdr = cmd.ExecuteReader())
                    {
                        for (int i = 0; i < rdr.FieldCount; i++)
                            rows.Columns.Add(rdr.GetName(i), rdr.GetFieldType(i));
                        object[] vals = new object[rdr.FieldCount];
                        while (rdr.Read())
                        {
                            rdr.GetValues(vals);
                            rows.Rows.Add(vals);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                LastError = e.Message;
                if (Mess != null)
                    Mess.Flush(LastError);
            }
            finally
            {
                binds.Clear();
            }
            return hasData();
        }

        public bool DoSQLFormat(string fmt, params object[] args)
        {
            return DoSQL(string.Format(fmt, args));
        }

        public bool hasData()
        {
            return rowNo < rows.Rows.Count;
        }

        /// <summary>
        /// Moves to the next row; false when there is none.
        /// </summary>
        public bool dbSkip()
        {
            if (hasData())
                rowNo++;
            return hasData();
        }

        public object ofetch(string colName)
        {
            return (hasData() ? rows.Rows[rowNo] : null).ofetch(colName);
        }

        public string fetch(string colName)
        {
            return myConvert.ToString(ofetch(colName));
        }

        public int ifetch(string colName)
        {
            return myConvert.ToInt32(ofetch(colName));
        }

        public double dfetch(string colName)
        {
            return myConvert.ToDouble(ofetch(colName));
        }

        public DateTime dtfetch(string colName)
        {
            return myConvert.ToDateTime(ofetch(colName));
        }

        public string[] rdrFields()
        {
            string[] names = new string[rows.Columns.Count];
            for (int i = 0; i < names.Length; i++)
                names[i] = rows.Columns[i].ColumnName;
            return names;
        }

        public void Add(string bindName, object value)
        {
            binds.Add(new KeyValuePair<string, object>(bindName, value));
        }

        public void Close()
        {
            if (conn != null)
                conn.Close();
        }
    }

    public static class DataRowExt
    {
        /// <summary>
        /// Null when there is no row or no such column; a database null comes back as DBNull.
        /// </summary>
        public static object ofetch(this DataRow row, string colName)
        {
            if (row == null || !row.Table.Columns.Contains(colName))
                return null;
            return row[colName];
        }

        public static DateTime dtfetch(this DataRow row, string colName)
        {
            return myConvert.ToDateTime(row.ofetch(colName));
        }
    }
}
