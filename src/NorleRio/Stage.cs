/*
 * Stages a folder's update programs for an account: one header row in object_hdr, and one
 * object_det row per program file. AddObject checks that the folder holds update.exe and that
 * winxmit lists the account. It then clears any pending staging for the same account and name
 * through DeleteObject, takes a new id from object_hdr_seq, and inserts the header followed by the
 * detail rows. Every query runs on one shared SqlStmt, so each result is read before the next
 * statement runs. A header whose date_recvd is still null counts as pending.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace NorleRio
{
    public class Stage
    {
        /// <summary>
        /// All queries share this statement, which is why id is read right after the sequence query
        /// and ids are collected before any delete.
        /// </summary>
        SqlStmt stmt;

        public string Name;
        public string AcctNo;
        public DirInfo dInfo;
        public DateTime StartDate;

        public Stage(SqlStmt stmt, DirInfo d, string acctno, string name, DateTime startD)
        {
            this.stmt = stmt;
            // AcctNo is uppercased once so every query compares the same form; a null acctno
            // throws here.
            AcctNo = acctno.ToUpper();
            Name = name;
            dInfo = d;
            StartDate = startD;        
        }

        /// <summary>
        /// Reports whether a pending header exists for this account and name, with both values
        /// quote-escaped.
        /// </summary>
        public bool ObjectExists
        {
            get
            {
                return stmt.DoSQLFormat(
                    "SELECT * FROM Object_Hdr WHERE user_acct = '{0}' and name = '{1}' and date_recvd is null",
                    SqlHelper.FixUp(AcctNo), SqlHelper.FixUp(Name));
            }
        }

        private void AddDetail(string fn, int seqNo, int id)
        {
            // The Oracle type leaves column names unbracketed.
            SqlHelper query = new SqlHelper(SqlHelper.dbType.Oracle);
            query.Add("hdr_id", id);
            query.Add("user_acct", AcctNo);
            query.Add("name", Name);
            query.Add("seq_no", seqNo);
            query.Add("filename", fn);
            stmt.DoSQL(query.BuildInsert("INSERT INTO object_det"));
         }

        public bool AddObject(out string errMess)
        {
            bool success = false;
            errMess = string.Empty;
            if (!File.Exists(dInfo.Path + @"\update.exe"))
            {
                errMess = string.Format("Dir {0} does not contain an update.exe object file", dInfo.Path);
            }
            else
            {
                if (stmt.DoSQLFormat("SELECT * FROM winxmit WHERE account = '{0}'", SqlHelper.FixUp(AcctNo)))
                {
                    DeleteObject();
                    SqlHelper query = new SqlHelper(SqlHelper.dbType.Oracle);
                    query.Add("user_acct", AcctNo);
                    query.Add("name", Name);
                    query.AddNow("date_staged");
                    // MinValue means no start date; Date drops the time before the Oracle to_date
                    // conversion.
                    if (StartDate != DateTime.MinValue)
                        query.Add("start_date", StartDate.Date);
                    query.Add("object_folder", @"c:\inetpub\ftproot\objectd\" + dInfo.FileName);
                    stmt.DoSQL("SELECT object_hdr_seq.NEXTVAL AS id FROM dual");
                    int id = stmt.ifetch("id");
                    query.Add("id", id);
                    stmt.DoSQL(query.BuildInsert("insert into object_hdr"));
                    if (stmt.LastError != string.Empty)
                    {
                        errMess = string.Format("SQL Insert Err: {0}", stmt.LastError);
                    }
                    else
                    {
                        success = true;
                        // When rupdate.exe is present it gets sequence 1 and update.exe gets 2;
                        // otherwise update.exe is 1.
                        int seqNo = 1;
                        if (File.Exists(dInfo.Path + @"\rupdate.exe"))
                            AddDetail("rupdate.exe", seqNo++, id);
                        AddDetail("update.exe", seqNo, id);
                    }
                }
                else
                {
                    errMess = string.Format("Account '{0}' does not exist in the WinXmit table", AcctNo);
                }
            }
            return success;
        }

        public int DeleteObject()
        {
            List<string> items = new List<string>();
            // An empty AcctNo matches pending headers of this name for every account.
            bool more = AcctNo == string.Empty ? 
                stmt.DoSQLFormat("SELECT id FROM object_hdr WHERE name = '{0}' and date_recvd is null", SqlHelper.FixUp(Name)):
                stmt.DoSQLFormat ("SELECT id FROM object_hdr WHERE user_acct = '{0}' and name = '{1}' and date_recvd is null", 
                    SqlHelper.FixUp(AcctNo), SqlHelper.FixUp(Name));
            while (more)
            {
                items.Add(stmt.fetch("id"));
                more = stmt.dbSkip();
            }
            // Detail rows are removed before their headers; ids 4 and 7 give in (4,7).
            if (items.Count > 0)
            {
                string ids = string.Join(",", items);
                stmt.DoSQLFormat("DELETE FROM object_det WHERE hdr_id in ({0})", ids);
                stmt.DoSQLFormat("DELETE FROM object_hdr WHERE id in ({0})", ids);
            }
            return items.Count;
        }
    }
}
