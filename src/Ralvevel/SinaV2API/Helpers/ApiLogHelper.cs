/*
 * Appends each exception passed in as one timestamped line to ApiLog.txt in the application's base
 * directory, creating the file when absent.
 */
using System;
using System.IO;

namespace Ralvevel.SinaV2API.Helpers
{
    /// <summary>
    /// 日志，写在程序目录的ApiLog.txt
    /// </summary>
    public static class ApiLogHelper
    {
        public static void Append(Exception ex)
        {
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ApiLog.txt");
            File.AppendAllText(file, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + ex + Environment.NewLine);
        }
    }
}
