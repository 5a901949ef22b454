/*
 * Bundles the desktop tool's shared helpers around one lazily created instance. These cover INI
 * settings in config.ini under the working directory, SQL Server access through a connection
 * string built from those settings, parse and text helpers, machine identifiers read through WMI,
 * and TCP exchanges with a registration server. Construction reads the config file once, so psw,
 * url and connect reflect the file as it was then until ReadConfig() runs again. The network
 * methods take the server address from the same file, and RegOrLogon packs its request with the
 * fixed-layout structs through StructToBytes.
 */
using System;
using System.Text;

using Ralvevel.SinaV2API.Helpers;
using System.Management;
using System.IO;
using System.Data;
using System.Data.SqlClient;
using System.Web;

using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;

namespace SinaWb.Toool
{
    /// <summary>
    /// getNullLength, getError and the struct/byte converters are static; every other member works
    /// on instance settings.
    /// </summary>
    class Tool
    {
        /// <summary>
        /// Reads one key of an INI section into the buffer; the size passed caps how much text
        /// comes back.
        /// </summary>
        [DllImport("kernel32")]//返回取得字符串缓冲区的长度 
        private static extern long GetPrivateProfileString(string lpApplicationName, string lpKeyName,
            string lpDefault, StringBuilder lpReturnedString, int nSize, string lpFileName);

        /// <summary>
        /// Returns 0 when the write fails; the callers here drop that result.
        /// </summary>
        [DllImport("kernel32")]  //返回0表示失败，非0为成功  
        private static extern long WritePrivateProfileString(string lpApplicationName, string lpKeyName,
            string lpString, string lpFileName);
        //单例模式
        public static Tool instance = null;

        /// <summary>
        /// Creates the shared Tool on the first call and returns the same object afterwards.
        /// Because the constructor is public, a Tool made with new holds its own separate copy of
        /// the settings.
        /// </summary>
        public static Tool getInstance()
        {
            if (instance == null)
                instance = new Tool();
            return instance;
        }


        public string name = null;
        public string psw = null;
        public string url = null;
        public string connect = null;

        /// <summary>
        /// This path is fixed when the Tool is built and uses the process working directory, not
        /// the executable's folder.
        /// </summary>
        private string configpath = Environment.CurrentDirectory + "\\config.ini";

        public Tool()
        {
            // Settings load at construction, so connect is ready before any database call.
            ReadConfig();
        }

        /// <summary>
        /// 读取配置文件，对url等
        /// </summary>
        public void ReadConfig() {

            // The 255-character buffer is reused for both keys. The API copies at most 254
            // characters plus a terminator, so longer values come back cut off.
            StringBuilder temp = new StringBuilder(255);
            // A missing key or a missing file yields the empty default, so psw and url become ""
            // rather than null.
            GetPrivateProfileString("config", "psw", "",
               temp, temp.Capacity, this.configpath);
            psw = temp.ToString().Trim();

            GetPrivateProfileString("config", "url", "",
               temp, temp.Capacity, this.configpath);
            url = temp.ToString().Trim();

            // Everything but the password is fixed here: the local server, the Joke catalog and
            // the sa login.
            connect = "data source = localhost;initial catalog = Joke; user id = sa;password =" + psw;
        }

        /// <summary>
        /// 写入配置文件（写入url配置）
        /// </summary>
        /// <param name="url"></param>
        public void WriteConfig(string url)
        {
            // Writes only the url key to the file; the url field keeps its old value until
            // ReadConfig() runs again.
            WritePrivateProfileString("config", "url", url, this.configpath);
        }

        /// <summary>
        /// 根据key，写入配置文件
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void WriteConfig(string key, string value)
        {
            try
            {
                // A failed write shows only in the dropped return value, and any exception is
                // swallowed, so the caller never learns of it.
                WritePrivateProfileString("config", key, value, this.configpath);
            }
            catch
            {
                
            }
        }

        /// <summary>
        /// 根据key，读取配置文件
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public string ReadConfig(string key)
        {
            try
            {
                StringBuilder temp = new StringBuilder(255);
                // A missing key returns "" through the empty default, and RegServer relies on this
                // to pick its fallback address.
                GetPrivateProfileString("config", key, "",
                   temp, temp.Capacity, this.configpath);
                return temp.ToString().Trim();
            }
            catch
            {
                return "";
            }
        }

        # region 数据库操作
        /// <summary>
        /// 插入user数据
        /// </summary>
        public void insertUser(string name, string nick, string tag, string location) {
            SqlConnection conn = null;
            SqlCommand myCommand = null;
            try
            {
                using (conn = new SqlConnection(connect))
                {
                    conn.Open();
                    // Runs the stored procedure ad_user with four VarChar(30) parameters, so
                    // SqlClient sends at most 30 characters of each value. Any failure, from
                    // opening the connection to running the procedure, is swallowed, so the caller
                    // cannot tell whether a row was added.
                    myCommand = new SqlCommand("ad_user", conn);
                    myCommand.CommandType = CommandType.StoredProcedure;
                    myCommand.Parameters.Add("@name", SqlDbType.VarChar, 30);
                    myCommand.Parameters.Add("@nick", SqlDbType.VarChar, 30);
                    myCommand.Parameters.Add("@tag", SqlDbType.VarChar, 30);
                    myCommand.Parameters.Add("@location", SqlDbType.VarChar, 30);

                    myCommand.Parameters["@name"].Value = name;
                    myCommand.Parameters["@nick"].Value = nick;
                    myCommand.Parameters["@tag"].Value = tag;
                    myCommand.Parameters["@location"].Value = location;
                    myCommand.ExecuteNonQuery();
                }
            }
            catch
            {
                
            }
            finally
            {
                try
                {
                    if (conn != null)
                        conn.Close();
                    conn = null;
                   
                }
                catch
                {
                    
                }
                    
            }
        }

        /// <summary>
        /// 调用存储过程
        /// </summary>
        /// <param name="sql">sql语句</param>
        /// <returns></returns>
        public DataSet searchData(string sql)
        {
            SqlConnection SC   = null;
            DataSet ds    = null;
            SqlDataAdapter da     = null;
            try
            {

                // No Open is called; Fill opens the closed connection itself and closes it again
                // when done.
                SC = new SqlConnection(this.connect);
                da = new SqlDataAdapter();
                ds = new DataSet();

                // The command keeps the default Text type, so sql runs as given.
                da.SelectCommand = new SqlCommand(sql, SC);
                da.Fill(ds);
                
                return ds;
                
            }
            catch
            {
                
            }
            
             // If the connection string is rejected, ds is still null here. A later failure
             // returns the DataSet created so far, which may be empty.
             return ds;           
        }

        /// <summary>
        /// 执行一般文本SQL
        /// </summary>
        /// <param name="sql">sql语句</param>
        /// <returns></returns>
        public DataSet textSearch(string sql)
        {
            DataSet ds = null;
            SqlConnection SC = new SqlConnection(connect);
            // Unlike searchData, the connection opens outside the try, so a failure to connect
            // reaches the caller as an exception.
            SC.Open();
            try
            {
                ds = new DataSet();
                // Results land in a single table named "user". A failed query leaves the returned
                // DataSet with no tables.
                DataTable dt = new DataTable("user");
                SqlDataAdapter da = new SqlDataAdapter();
                SqlCommand sc = new SqlCommand(sql, SC);
                da.SelectCommand = sc;
                da.Fill(dt);
                ds.Tables.Add(dt);
               

            }
            catch
            {
                
            }
            finally
            {
                // The connection is closed whether or not the query failed.
                SC.Close();
                SC = null;
            }
            return ds;
        }
        /// <summary>
        /// 字符串转换为int整型
        /// </summary>
        /// <param name="str">字符串</param>
        /// <returns></returns>
        public int string2Int(string str) {
            try
            {
                // Convert.ToInt32 returns 0 for null and throws for non-numeric or out-of-range
                // text, which also becomes 0. For example, "42" gives 42, while "4x" and
                // "3000000000" both give 0, so a result of 0 cannot tell failure from a real zero.
                return Convert.ToInt32(str);
            }
            catch {
                return 0;
            }            
        }

        /// <summary>
        /// 字符串转换为long整型
        /// </summary>
        /// <param name="str">字符串</param>
        /// <returns></returns>
        public Int64 string2Long(string str)
        {
            try
            {
                // The same rule applies over the 64-bit range: "3000000000" now parses, while
                // "abc" still gives 0.
                return Convert.ToInt64(str);
            }
            catch
            {
                return 0;
            }
        }
        # endregion

        /// <summary>
        /// 拼接排行榜
        /// </summary>
        /// <param name="len"></param>
        /// <param name="all"></param>
        /// <param name="s"></param>
        /// <returns></returns>
        public static String getNullLength(int len, int all, String s) {
            String str = "";
            int a = all - len;
            // Appends s once for each missing position. For example, len 3, all 8 and s " " give
            // five spaces; when len is at least all, the loop never runs and "" comes back.
            for (int i = 0; i < a; i++)
            {
                str += s;
            }
            return str;
        }

        /// <summary>
        /// 错误代码抓取
        /// </summary>
        /// <param name="ret"></param>
        /// <param name="errorCode"></param>
        /// <returns></returns>
        public static String getError(int ret, int errorCode)
        {

            string str = "";
            // Only ret 3 and ret 4 have detailed codes; every other ret, and any code not listed,
            // gets the generic failure text. For example, ret 4 with code 10 gives the rate-limit
            // message, while ret 3 with code 10 gives the network-error one.
            switch (ret)
            {
                case 3:                   
                    switch (errorCode)
                    {                             
                        case 10:
                            str = "网络错误";
                            break;
                        default:
                            str = "处理失败";
                            break;
                    }
                    break;
                case 4:                   
                    switch (errorCode)
                    {
                        case 4:
                            str = "有过多脏话";
                            break;
                        case 5:
                            str = "禁止访问，如城市，uin黑名单限制等";
                            break;
                        case 9:
                            str = "包含垃圾信息：广告，恶意链接、黑名单号码等";
                            break;
                        case 10:
                            str = "发表太快，被频率限制";
                            break;
                        case 12:
                            str = "源消息审核中";
                            break;
                        case 13:
                            str = "重复发表";
                            break;
                        default:
                            str = "处理失败";
                            break;
                    }
                    break;
                default:
                    str = "处理失败";
                    break;
            }
            return str;
        }

        # region 注册网络验证数据
        /// <summary>
        /// 注册服务器地址：config.ini的server，默认203.0.113.10
        /// </summary>
        private IPAddress RegServer()
        {
            string server = ReadConfig("server");
            // An absent server key comes back as "" and selects the built-in default.
            // IPAddress.Parse accepts only numeric addresses, so a host name throws a
            // FormatException, which send and RegOrLogon turn into their failure results.
            return IPAddress.Parse(server == "" ? "203.0.113.10" : server);
        }

        /// <summary>
        /// 向服务器发起请求，验证数据
        /// </summary>
        /// <param name="sendStr"></param>
        /// <returns></returns>
        public string send(string sendStr)
        {
            
            try
            {
                byte[] bytes = new byte[1024];
                IPAddress ip = RegServer();
                // Connects by TCP to port 4518 of the configured server. No timeouts are set, so
                // Connect and Receive wait as long as the socket allows.
                IPEndPoint ipAndPoint = new IPEndPoint(ip, 4518);

                Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

                socket.Connect(ipAndPoint);
                // ASCII encoding turns each non-ASCII character into '?', so sendStr must be plain
                // ASCII to arrive intact.
                byte[] senddate = Encoding.ASCII.GetBytes(sendStr);
                socket.Send(senddate, senddate.Length, SocketFlags.None);

                byte[] jsondate = new byte[1024];
                // Only one Receive is taken, so just the first chunk of the reply, at most 1024
                // bytes, is decoded as UTF-8 and trimmed.
                int recnum = socket.Receive(jsondate, 1024, SocketFlags.None);

                socket.Shutdown(SocketShutdown.Both);
                socket.Close();

                string retStr = Encoding.UTF8.GetString(jsondate, 0, recnum);
                return retStr.Trim();
            }
            catch
            {
               
            }
            // Any failure, such as a bad address or a refused connection, yields the empty string.
            return "";
        }

        # endregion

        #region 计算时间差DateDiff

        public int DateDiff(string time)
        {
            if (time == null || time == "")
                time = "2000-10-10 12:0:0";
            // DateTime.Parse uses the current culture and throws for text it cannot read; nothing
            // here catches that exception.
            DateTime d1 = DateTime.Parse(time);
            DateTime d2 = DateTime.Now;
            // The cast truncates toward zero: a time 1.5 hours ago gives 1, and a time in the
            // future gives a negative value.
            return (int)(d2 - d1).TotalHours;
        }


        public int DateDiff(string d1, string d2)
        {
            // Either side being empty returns 0, the same result as two equal times.
            if (d1 == null || d1 == "") return 0;
            if (d2 == null || d2 == "") return 0;
            DateTime dt1 = DateTime.Parse(d1);
            DateTime dt2 = DateTime.Parse(d2);
            // The result is d1 minus d2. For example, d1 "12:00" and d2 "09:30" on the same day
            // give 2.5 hours, truncated to 2; swapping them gives -2.
            TimeSpan ts = dt1 - dt2;
            return (int)ts.TotalHours;
        }

        #endregion


        # region 重复词句

        public string repeatWord(string s, int num)
        {
            string x = "";
            // A count of 0 or less returns s itself, so the result never has fewer than one copy.
            // For example, num 3 with "ab" gives "ababab", and num 0 gives "ab".
            if (num <= 0)
            {
                return s;
            }
            for (int i = 0; i < num; i++)
            {
                x += s;
            }
            return x;
        }

        # endregion

        # region 获取CPUID
        public string GetCpuID()
        {
            try
            {
                //获取CPU序列号代码 
                string cpuInfo = null;//cpu序列号 
                ManagementClass cimobject = new ManagementClass("Win32_Processor");
                ManagementObjectCollection moc = cimobject.GetInstances();
                // Only the first processor instance is read. With no instances the result is null;
                // a missing ProcessorId makes ToString throw, which ends in the empty string.
                foreach (ManagementObject mo in moc)
                {
                    cpuInfo = mo.Properties["ProcessorId"].Value.ToString();

                    break;
                }
                return cpuInfo;
            }
            catch
            {
                
            }
            return "";
        }

        # endregion

        # region 取HardDiskID
        public string GetHardDiskID()
        {
            try
            {
                ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_PhysicalMedia");
                String HardDiskID = null;
                // Takes the serial number of the first physical medium WMI returns. No entries
                // give null, while a null serial or any WMI error gives the empty string.
                foreach (ManagementObject mo in searcher.Get())
                {
                    HardDiskID = mo["SerialNumber"].ToString().Trim();

                    break;
                }
                return HardDiskID;
            }
            catch
            {
                
            }
            return "";
        }

        # endregion

        /// <summary>
        /// 讲结构体类型转换为字节流
        /// </summary>
        /// <param name="structObj">结构体对象</param>
        /// <returns>字节流</returns>
        public static byte[] StructToBytes(object structObj)
        {
            // The struct is copied through a temporary unmanaged block of Marshal.SizeOf bytes.
            // With Pack = 1 the structs below have no padding, so RegUser yields 8 bytes: 4 for
            // its head and 4 for len.
            int size = Marshal.SizeOf(structObj);
            byte[] bytes = new byte[size];
            IntPtr structPtr = Marshal.AllocHGlobal(size);

            //将结构体拷到分配好的内存空间  
            Marshal.StructureToPtr(structObj, structPtr, false);
            //从内存空间拷到byte数组  
            Marshal.Copy(structPtr, bytes, 0, size);
            //释放内存空间  
            Marshal.FreeHGlobal(structPtr);
            return bytes;
        }

        /// <summary>
        /// 将字节流转换为结构体类型
        /// </summary>
        /// <param name="bytes">字节流</param>
        /// <param name="type">结构体类型</param>
        /// <returns>转换后的结构体类型</returns>
        public static object BytesToStuct(byte[] bytes, Type type)
        {
            // Only the first Marshal.SizeOf(type) bytes are copied, so trailing bytes are ignored;
            // for example, a 6-byte RepUser can be read from a 1024-byte buffer.
            int size = Marshal.SizeOf(type);

            //byte数组长度小于结构体的大小  
            if (size > bytes.Length)
            {
                //返回空  
                return null;
            }
            //分配结构体大小的内存空间  
            IntPtr structPtr = Marshal.AllocHGlobal(size);
            //将byte数组拷到分配好的内存空间  
            Marshal.Copy(bytes, 0, structPtr, size);
            //将内存空间转换为目标结构体  
            object obj = Marshal.PtrToStructure(structPtr, type);
            //释放内存空间  
            Marshal.FreeHGlobal(structPtr);
            //返回结构体  
            return obj;
        }

        # region 注册验证功能
        /// <summary>
        /// Packed to 10 bytes: DataLen, one byte each for PkgType and RelateType, then Reserve.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        private struct NewPkgHead
        {
            //4字节小端字节序数值，远程平台请求体的大小，不包括包头。 
            public int DataLen;
            //请求包类型
            public byte PkgType;
            //愿意请求类型
            public byte RelateType;
            //保留字段
            public int Reserve;
        }

        /// <summary>
        /// Four single bytes, 4 bytes in all. RegOrLogon sets only dataType and leaves the other
        /// three at 0.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        private struct ReqHead
        {
            //{0,0,flag,0} flag=0：code 登录版本请求；=1：登录请求；{0,0,flag,flag}aaaasdfzxcvasdf 
            public byte q;
            public byte i;
            public byte n;
            public byte dataType; // flag=0：code 登录版本请求；=1：登录请求
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        private struct TLogon
        {
            //注册返回，错误码
            public byte err;
            //注册返回，dll 权限:用户选项
            public byte Permission;
        }

         /// <summary>
         /// Takes 8 bytes on the wire: the 4-byte ReqHead followed by len as an int in native byte
         /// order, which is little-endian on x86 and x64.
         /// </summary>
         [StructLayout(LayoutKind.Sequential, Pack = 1)]
         private struct RegUser
         {
             public ReqHead head;//{0,0,flag,0} flag=0：code 登录版本请求；=1：登录请求；{0,0,flag,flag}aaaasdfzxcvasdf 
             public int len;//json数据的长度
         }

         [StructLayout(LayoutKind.Sequential, Pack = 1)]
         private struct RegUserInof
         {
             public TLogon LogonInfo;
             public string QQ;
             public string RegNub;
         }

         /// <summary>
         /// Matches the 6-byte reply header that RegOrLogon reads: 4 head bytes, then err and
         /// Permission.
         /// </summary>
         [StructLayout(LayoutKind.Sequential, Pack = 1)]
         private struct RepUser
         {
             public ReqHead head;//{0,0,flag,0} flag=0：code 登录版本请求；=1：登录请求；{0,0,flag,flag}aaaasdfzxcvasdf 
             public TLogon LogonInfo;
         }

         public string RegOrLogon(string reqStr, byte flag)
         {
             TLogon rlog = new TLogon();
             NewPkgHead pkgHead = new NewPkgHead();
             pkgHead.PkgType = 0;//请求包类型
             RegUser request = new RegUser();
             request.head.dataType = flag;
             // len counts the characters of reqStr, which equals its ASCII byte count because
             // ASCII encoding gives one byte per character. A null reqStr throws here, before the
             // try, so the exception reaches the caller.
             request.len = reqStr.Length;
             pkgHead.DataLen = request.len;

             try
             {
                 byte[] bytes = new byte[1024];
                 IPAddress ip = RegServer();
                 IPEndPoint ipAndPoint = new IPEndPoint(ip, 4393);
                 Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

                 byte[] pkgHeadBuf = StructToBytes((NewPkgHead)pkgHead);
                 byte[] requestBuf = StructToBytes((RegUser)request);
                 byte[] reqStrBuf = Encoding.ASCII.GetBytes(reqStr);
                 // The request is the 8-byte RegUser followed directly by the ASCII text, so a
                 // 20-character reqStr gives 28 bytes.
                 byte[] sendData = new byte[requestBuf.Length + reqStrBuf.Length];
                 Array.Copy(requestBuf, 0, sendData, 0, requestBuf.Length);
                 Array.Copy(reqStrBuf, 0, sendData, requestBuf.Length, reqStrBuf.Length);

                 // These five-second timeouts bound Send and Receive but not Connect; when one
                 // expires, the exception ends in the "e" result.
                 socket.SendTimeout = 5000;
                 socket.ReceiveTimeout = 5000;
                 socket.Connect(ipAndPoint);
                 socket.Send(sendData, sendData.Length, SocketFlags.None);

                 byte[] jsondate = new byte[1024];
                 // One Receive of up to 1024 bytes serves as the whole reply. If fewer than 14
                 // bytes arrive, the rest of the zero-filled buffer is read as zero bytes.
                 int recnum = socket.Receive(jsondate, 1024, SocketFlags.None);

                 byte[] repHeadByte = new byte[6];
                 Array.Copy(jsondate, 0, repHeadByte, 0, repHeadByte.Length);
                 RepUser repHead = new RepUser();
                 // Of the first four reply bytes only byte 3 is kept, as dataType; byte 4 is err
                 // and byte 5 is Permission.
                 repHead.head.dataType = repHeadByte[3];
                 repHead.LogonInfo.err = repHeadByte[4];
                 repHead.LogonInfo.Permission = repHeadByte[5];
                 
                 byte[] retData = new byte[8];
                 // The 8 bytes after the header, positions 6 to 13, are decoded with the system's
                 // default ANSI code page.
                 Array.Copy(jsondate, repHeadByte.Length, retData, 0, retData.Length);

                 rlog.err = repHead.LogonInfo.err;
                 string retStr = Encoding.Default.GetString(retData, 0, retData.Length);

                 socket.Shutdown(SocketShutdown.Both);
                 socket.Close();

                 // The fields are joined with hyphens. For example, dataType 1, err 0, text
                 // ABCDEFGH and Permission 2 give "1-0-ABCDEFGH-2".
                 return repHead.head.dataType.ToString() + "-" + repHead.LogonInfo.err.ToString() + '-' + retStr + "-" + repHead.LogonInfo.Permission.ToString();
             }
             catch
             {
                 // Any failure after the request is built, such as a bad address, a refused
                 // connection or a timeout, returns "e".
                 return "e";
             }
         }
        # endregion
    }
}
