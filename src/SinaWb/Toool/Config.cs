/*
 * Reads and writes INI-style key values through the Windows kernel32 profile functions. Files are
 * resolved under the process's current directory. The class is reached through a shared instance
 * that is created on first use.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace SinaWb.Toool
{
    class Config
    {
        /// <summary>
        /// Captured once when the instance is built. Because getInstance keeps reusing that
        /// instance, later changes to the current directory do not change where files are looked
        /// up.
        /// </summary>
        private string path = Environment.CurrentDirectory + "\\";
        public static Config instance = null;

        [DllImport("kernel32")]
        private static extern long GetPrivateProfileString(string lpApplicationName, string lpKeyName, string lpDefault, StringBuilder lpReturnedString, int nSize, string lpFileName);
        [DllImport("kernel32")]
        private static extern long WritePrivateProfileString(string lpApplicationName, string lpKeyName, string lpString, string lpFileName);
        /// <summary>
        /// Creates the instance on the first call and returns the same one afterwards. Because the
        /// instance field is public, other code can also replace it directly.
        /// </summary>
        public static Config getInstance()
        {
            if (instance == null)
            {
                instance = new Config();
            }
            return instance;
        }
        ////读写配置文件
        public string ReadConfig(String file, string title, string item)
        {
            try
            {
                // The buffer holds 255 characters, so longer values come back cut short. A missing
                // key yields the empty default, and surrounding whitespace is trimmed.
                StringBuilder temp = new StringBuilder(255);
                GetPrivateProfileString(title, item, "", temp, temp.Capacity, path + file);
                return temp.ToString().Trim();
            }
            catch
            {
                return "";
            }
        }
        public void WriteConfig(String file, string title, string item, string content)
        {
            try
            {
                // The API's return value is ignored and exceptions are swallowed, so callers
                // cannot tell whether the write succeeded.
                WritePrivateProfileString(title, item, content, path + file);
            }
            catch
            {            
            }
        }



    }
}
