/*
 * Fills DataCenter's static account lists and a read-only grid from the user section as the window
 * is built, then hands itself to the DataCenter singleton and, once loaded, starts judge on a
 * background thread. setIsOauthTable and flushFast may be called from that or any other thread:
 * each re-enters itself on the UI thread through Invoke before touching the grid.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using SinaWb;

namespace SinaDeskTop
{
    /// <summary>
    /// The main window: lists the accounts of LoginKey.ini and whether each is authorized, and
    /// runs DataCenter.judge, which keeps that list up to date.
    /// </summary>
    public class SinaDesk : Form
    {
        private DataGridView gridAccount;

        public SinaDesk()
        {
            InitializeComponent();
            LoadAccounts();
            DataCenter.getInstance().sinaDesk = this;
        }

        /// <summary>
        /// Reads the accounts: a line of section user is accountId$accountSecret, with $time after
        /// it when the account is authorized.
        /// </summary>
        private void LoadAccounts()
        {
            DataCenter.ReadConfig();
            for (int i = 0; i < DataCenter.Usercount; i++)
            {
                string[] parts = DataCenter.ReadSinaConfig(i.ToString()).Split('$');
                // A value with fewer than two parts, such as an empty one, whose Split gives one
                // part, is skipped, leaving a gap in the index column.
                if (parts.Length < 2)
                    continue;
                OauthItem item = new OauthItem();
                item.index = i;
                item.accountId = parts[0];
                item.accountSecret = parts[1];
                // A third part marks the account authorized and is kept as its time; parts beyond
                // the third are ignored.
                item.isOauth = parts.Length > 2;
                item.time = item.isOauth ? parts[2] : null;
                DataCenter.oauthAll.Add(item);
                if (item.isOauth)
                    DataCenter.oauthOK.Add(item);
                else
                    DataCenter.oauthNo.Add(item);
                // Columns follow InitializeComponent's order; setIsOauthTable finds rows by cell 1
                // and writes cell 2.
                gridAccount.Rows.Add(item.index, item.accountId, OauthText(item.isOauth), item.time);
            }
        }

        private static string OauthText(bool isOauth)
        {
            return isOauth ? "已授权" : "未授权";
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Started in OnLoad so the window handle that Invoke needs already exists; as a
            // background thread it does not keep the process alive after the window closes.
            Thread thread = new Thread(DataCenter.getInstance().judge);
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// Shows the account's authorization in its row; a lost one also opens OauthErrorForm.
        /// </summary>
        public void setIsOauthTable(string accountId, bool isOauth)
        {
            if (InvokeRequired)
            {
                Invoke(new Action<string, bool>(setIsOauthTable), accountId, isOauth);
                return;
            }
            foreach (DataGridViewRow row in gridAccount.Rows)
            {
                if ((string)row.Cells[1].Value == accountId)
                    row.Cells[2].Value = OauthText(isOauth);
            }
            // A dialog opens on every call reporting false, even if the row already showed the
            // account as unauthorized.
            if (!isOauth)
                new OauthErrorForm().Show(this);
        }

        public void flushFast()
        {
            if (InvokeRequired)
            {
                Invoke(new Action(flushFast));
                return;
            }
            gridAccount.Refresh();
        }

        private void InitializeComponent()
        {
            this.gridAccount = new DataGridView();
            this.gridAccount.Dock = DockStyle.Fill;
            this.gridAccount.AllowUserToAddRows = false;
            this.gridAccount.ReadOnly = true;
            this.gridAccount.Columns.Add("index", "序号");
            this.gridAccount.Columns.Add("accountId", "账号");
            this.gridAccount.Columns.Add("isOauth", "授权");
            this.gridAccount.Columns.Add("time", "授权时间");
            this.ClientSize = new Size(640, 400);
            this.Controls.Add(this.gridAccount);
            this.Text = "新浪微博";
        }
    }
}
