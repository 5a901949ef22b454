/*
 * Runs the desktop window only if the registration check passes: QQ and RegNub from config.ini go
 * to the server, and the reply's last dash-separated part becomes the shared user's Permission.
 */
using System;
using System.Windows.Forms;
using SinaWb.Toool;

namespace SinaWb
{
    static class Program
    {
        public static UserInfo user = new UserInfo();

        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            if (!RegCheck())
            {
                MessageBox.Show("注册验证失败", "新浪微博");
                // Returning here ends Main before any window is created.
                return;
            }
            Application.Run(new SinaDeskTop.SinaDesk());
        }

        /// <summary>
        /// Sends the QQ and RegNub of config.ini to the registration server; true only when its
        /// reply's error field is 0.
        /// </summary>
        public static bool RegCheck()
        {
            Tool tool = Tool.getInstance();
            user.QQ = tool.ReadConfig("QQ");
            user.RegNub = tool.ReadConfig("RegNub");
            string reply = tool.RegOrLogon("{\"QQ\":\"" + user.QQ + "\",\"RegNub\":\"" + user.RegNub + "\"}", 1);
            string[] parts = reply.Split('-');
            // Reply "x-0-y-z" passes with Permission "z"; fewer than four parts or a second part
            // other than "0" fails.
            if (parts.Length < 4 || parts[1] != "0")
                return false;
            user.Permission = parts[parts.Length - 1];
            return true;
        }
    }
}
