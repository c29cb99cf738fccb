/*
 * Windows form that lists the subdirectories of a configured folder and stages or unstages the
 * selected one for an account through Stage. Both button handlers check for a name and a selection
 * first. Each then builds its own SqlStmt on the "MainConn" connection, sharing one MessLog, and
 * disables its button while working. A finally block closes the connection and re-enables the
 * button even when Stage throws. Stage is built with DateTime.MinValue as its start date when the
 * checkbox is clear.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;

using NorleRio;

namespace StageOne
{
    public partial class frmMain : Form
    {

        /// <summary>
        /// One log instance for the form's lifetime, attached to each SqlStmt the handlers create.
        /// </summary>
        private MessLog mess = new MessLog("stageone.log");


        public frmMain()
        {
            InitializeComponent();
        }


        private void frmMain_Load(object sender, EventArgs e)
        {
            // The picker starts at today with no time part; it is only read when the checkbox is
            // ticked.
            dtpStartDate.Value = DateTime.Now.Date;
            List<DirInfo> objs = new List<DirInfo>();
            // Only directories are listed; each directory's last path segment is stored as
            // FileName and its full path as Path.
            foreach (string s in Directory.GetDirectories(Properties.Settings.Default.ObjectDPath))
            {
                DirInfo di = new DirInfo();
                di.FileName = Path.GetFileName(s);
                di.Path = s;
                objs.Add(di);
            }
            // Binding a non-empty list selects its first item, which raises SelectedIndexChanged
            // and fills the name box.
            lstObjects.DataSource = objs;
        }


        private void btnStage_Click(object sender, EventArgs e)
        {
            if (txtName.Text.Length == 0) { MessageBox.Show("Please provide a name"); return; }
            if (lstObjects.SelectedIndex == -1) { MessageBox.Show("Please select an object"); return; }
            DirInfo di = (DirInfo)lstObjects.SelectedItem;
            btnStage.Enabled = false;
            SqlStmt SQL = new SqlStmt("MainConn");
            SQL.Mess = mess;
            try
            {
                Stage sg = new Stage(SQL, di, txtAccount.Text, txtName.Text, chkStartDate.Checked ? dtpStartDate.Value : DateTime.MinValue);
                bool run = true;
                // When the object already exists, answering No sets run to false and skips
                // AddObject entirely.
                if (sg.ObjectExists)
                {
                    if (MessageBox.Show(string.Format("Object already exists for account '{0}', restage it?", sg.AcctNo),
                        "Object Exists", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No) { run = false; }
                }
                if (run)
                {
                    string msg;
                    if (sg.AddObject(out msg))
                    {
                        MessageBox.Show(string.Format("Object '{0}' staged for '{1}'", di.FileName, sg.AcctNo));
                    }
                    else { MessageBox.Show(msg); }
                }
            }
            catch (Exception ex) { MessageBox.Show("Excp: " + ex.Message); }
            finally
            {
                SQL.Close();
                btnStage.Enabled = true;
            }
        }


        private void lstObjects_SelectedIndexChanged(object sender, EventArgs e)
        {
            DirInfo di = (DirInfo)lstObjects.SelectedItem;
            // Selecting a folder overwrites any typed name, so a folder "Foo" gives "Foo Rate
            // Update".
            txtName.Text = di.FileName + " Rate Update";
        }


        private void chkStartDate_CheckedChanged(object sender, EventArgs e)
        {
            dtpStartDate.Enabled = chkStartDate.Checked;
        }


        private void btnUnStage_Click(object sender, EventArgs e)
        {
            if (txtName.Text.Length == 0) { MessageBox.Show("Please provide a name"); return; }
            if (lstObjects.SelectedIndex == -1) { MessageBox.Show("Please select an object"); return; }
            DirInfo di = (DirInfo)lstObjects.SelectedItem;
            btnUnStage.Enabled = false;
            SqlStmt SQL = new SqlStmt("MainConn");
            SQL.Mess = mess;
            try
            {
                Stage sg = new Stage(SQL, di, txtAccount.Text, txtName.Text, chkStartDate.Checked ? dtpStartDate.Value : DateTime.MinValue);
                int delRows = sg.DeleteObject();
                // A row count of zero is reported as the object not being found.
                if (delRows > 0)
                {
                    MessageBox.Show(string.Format("Object '{0}' for account '{1}' was deleted\r\n{2} rows were deleted", txtName.Text, txtAccount.Text, delRows),
                        "Object Removed", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                else
                {
                    MessageBox.Show(string.Format("Object '{0}' for account '{1}' was not found!  Object delete failed", txtName.Text, txtAccount.Text),
                        "Object Status", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            catch (Exception ex) { MessageBox.Show("Excp: " + ex.Message); }
            finally
            {
                SQL.Close();
                btnUnStage.Enabled = true;
            }
        }


    }
}
