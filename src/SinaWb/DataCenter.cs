using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SinaAPITool.Item;
using System.Collections;
using System.Runtime.InteropServices;
using System.Threading;
using SinaWb.Toool;

namespace SinaWb
{
    class DataCenter
    {
        
        public const int ACTION_ZHUANPING   = 0;//转评
        public const int ACTION_SHOUTING    = 1;//说说
        public const int ACTION_GUANGBO    = 2;//广播

        public const int SEND_TYPE_ZHUAN    = 0;//转发
        public const int SEND_TYPE_PING     = 1;//评论

        public const int ACCOUNT_CURRENT    = 0;//当前账号
        public const int ACCOUNT_ALL = 1;//全部账号

        public static int ACTION_NOW = ACTION_ZHUANPING;
        public static int SEND_TYPE_NOW = SEND_TYPE_ZHUAN;
        public static int ACCOUNT_TYPE = ACCOUNT_CURRENT;
        public static OauthItem CURRENT_ITEM = null;

        public static int CONTENT_TYPE = 0;
        public static int CONTENT_POINT = 0;
        public static int CONTENT_RANDOM = 1;
        public static int SINA_OAUTH_TIME = 23;//授权间隔时间  23小时
        public static int SEND_WB_LIMIT = 130;//绕过花瓣 140 限制
        public static int SEND_PLACE_TIME = 60;//发送间隔
        public static int SEND_TIME = 30;//每条微博间隔

        public static int GET_NAME_YES = 1;
        public static int GET_NAME_NO = 0;
        public static int GET_NAME = GET_NAME_NO;

        public static string BTN_SEND_START = "发送";
        public static string BTN_SEND_END = "停止发送";

        public static string LABEL_NOTICE = "正在发送";
        public static int PAGE_SIZE = 50;

        public static List<OauthItem> oauthOK = new List<OauthItem>();
        public static List<OauthItem> oauthNo = new List<OauthItem>();
        public static List<OauthItem> oauthAll = new List<OauthItem>();
        /// <summary>
        /// Absolute paths are resolved once from the working directory at type initialization,
        /// while the m_ names stay relative.
        /// </summary>
        public static string configpath = Environment.CurrentDirectory + "\\getpl.ini";
        public static string Userpath = Environment.CurrentDirectory + "\\LoginKey.ini";
        public static string m_configpath = "getpl.ini";
        public static string m_Userpath = "LoginKey.ini";
        public static string m_tag = "tag.ini";
        public static string m_content = "content.ini";
        public static Ralvevel.SinaV2API.oAuthSina oauth = new Ralvevel.SinaV2API.oAuthSina();
        public static Ralvevel.SinaV2API.SinaServices.SinaApiService sina = new Ralvevel.SinaV2API.SinaServices.SinaApiService();

        public static string OauthVerify = null;
        public static int SendUserIndex = 0;
        public static ArrayList GetUserList = new ArrayList();
        public static int Timecount = 12;
        [DllImport("kernel32")]
        private static extern long GetPrivateProfileString(string lpApplicationName, string lpKeyName, string lpDefault, System.Text.StringBuilder lpReturnedString, int nSize, string lpFileName);
        public static int lineall;
        public static int PLindex;
        public static int Usercount;
        public static int UserIndex;
        public static string OauthName;
        public static string OauthPass;
        public int content_size = 0;
        public static int Yoauthcount; //授权成功的ID序号，如新浪授权成功 Yoauth=0
        public static int Noauthcount;//未授权成功的ID序号
        public static int NowPage;
        public static int MARK_INDEX = 0;  // 标记变量,实现循环利用账号池
        /// <summary>
        /// The delay between authorization checks in judge, in milliseconds: 1800000 ms is 30
        /// minutes.
        /// </summary>
        public  int tspace = 1800000 ;//授权尝试时间 // 30分钟
        public static DataCenter instance = null;
        public SinaDeskTop.SinaDesk sinaDesk=null;
        public DataCenter()
        {
            // Reads the stored content count once, when the single instance is created.
            string s = Config.getInstance().ReadConfig(m_content, "c", "count");
            content_size = Tool.getInstance().string2Int(s);
        }

        public static DataCenter getInstance()
        {
            if (instance == null)
            {
                instance = new DataCenter();
            
            }
            return instance;
        }

        public static void ReadConfig()//获取配置信息
        {
            StringBuilder temp = new StringBuilder(255);
            
            // If the count key is missing, the method returns and leaves lineall, PLindex and
            // Usercount unchanged. Non-numeric values make Convert.ToInt32 throw.
            GetPrivateProfileString("Getindex", "count", "", temp, temp.Capacity, configpath);
            if (temp.Length == 0)
            {
                return;
            }
            lineall = Convert.ToInt32(temp.ToString()); //消息的总条数
            // The same buffer is reused, and each call overwrites it with the next value read.
            GetPrivateProfileString("Getindex", "index", "", temp, temp.Capacity, configpath);
            PLindex = Convert.ToInt32(temp.ToString()); //现在获取到第几条评论;

            GetPrivateProfileString("count", "count", "", temp, temp.Capacity, Userpath);
            Usercount = Convert.ToInt32(temp.ToString());
        }
        public static string ReadSinaConfig(string nowindex)
        {
            StringBuilder temp = new StringBuilder(255);
            GetPrivateProfileString("user", nowindex, "", temp, temp.Capacity, Userpath);
            return temp.ToString();
        }
        public static string ReadSinaPL(string nowindex)
        {

            StringBuilder temp = new StringBuilder(255);

            GetPrivateProfileString("xxoo", nowindex, "", temp, temp.Capacity, configpath);
            return temp.ToString();
        }

        /// <summary>
        /// Compares IDs by exact string equality, returns the first match and returns null when
        /// none matches.
        /// </summary>
        public static  OauthItem findOauthItem(string id)
        {
            int count = oauthAll.Count;
            OauthItem[] items = oauthAll.ToArray();
            for (int index = 0; index < count; index++)
            {
                if (items[index].accountId == id)
                {
                    return items[index];
                }
            }
            return null;
        }
        public int getIndex()
        {
            //实现循环 调用 oauthok
            int count = oauthOK.Count;
            // The index is advanced before it is returned. With 3 accounts starting at 0, calls
            // yield 1, 2, 0, 1. With an empty pool it returns 0.
            MARK_INDEX++;
            if (MARK_INDEX >= count)
            {
                MARK_INDEX = 0;
            }
            return MARK_INDEX;
        }
        public void judge()
        {
            while (true)//定期检查授权信息
            {
                try
                {
                    // Expired items stay in oauthOK. They are only flagged, and their stored line
                    // is rewritten as accountId$accountSecret.
                    int count = oauthOK.Count;
                    for (int i = 0; i < count; i++)
                    {
                        OauthItem item = oauthOK[i];
                        int time = Tool.getInstance().DateDiff(item.time);
                        
                        if (time >= SINA_OAUTH_TIME)
                        {
                            item.isOauth = false;
                            string point = item.accountId + "$" + item.accountSecret;
                            sinaDesk.setIsOauthTable(item.accountId,false);
                            Config.getInstance().WriteConfig("LoginKey.ini", "user", item.index.ToString(), point);
                        }
                    }
                }
                catch
                {
                }

                sinaDesk.flushFast();
                if (oauthOK.Count>0)
                    SEND_TIME = SEND_PLACE_TIME/oauthOK.Count;  
                Thread.Sleep(tspace);
            }
        }
    }
}
