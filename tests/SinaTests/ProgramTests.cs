/*
 * Tests the desktop program's parts: JSON item round trips, the registration calls, the main
 * window with its authorization check, the account pool, INI settings, byte and string helpers and
 * the error dialog. Because the constructor sets Environment.CurrentDirectory to a new folder per
 * test, relative names such as LoginKey.ini and new.ini written by the tests land there and never
 * reach another test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using SinaAPITool.Item;
using SinaDeskTop;
using SinaWb;
using SinaWb.Toool;
using Xunit;

public class ProgramTests
{
    /// <summary>
    /// Each test works in a fresh folder holding the files that ship beside the program, with
    /// fresh singletons, as the program would at its start there.
    /// </summary>
    public ProgramTests()
    {
        string dir = Path.Combine(Path.GetTempPath(), "sinawb-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        foreach (string file in new[] { "config.ini", "LoginKey.ini", "getpl.ini", "content.ini", "s.ico" })
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file), Path.Combine(dir, file));
        Environment.CurrentDirectory = dir;
        Tool.instance = null;
        Config.instance = null;
        DataCenter.instance = null;
        // DataCenter keeps its own absolute paths, so they are pointed at the new folder as well
        // as the current directory.
        DataCenter.configpath = dir + "\\getpl.ini";
        DataCenter.Userpath = dir + "\\LoginKey.ini";
        DataCenter.oauthAll.Clear();
        DataCenter.oauthOK.Clear();
        DataCenter.oauthNo.Clear();
    }

    [Fact]
    public void UserjsonRoundTripsAndMalformedGivesEmpty()
    {
        Userjson user = new Userjson { id = 7, screen_name = "微博", followers_count = 3, status = new SinaAPITool.Item.UserInfo { id = 9, text = "文本" } };
        Userjson copy = Userjson.textTobject(user.objectTtext());
        Assert.Equal("微博", copy.screen_name);
        Assert.Equal(3, copy.followers_count);
        Assert.Equal("文本", copy.status.text);
        Assert.Null(Userjson.textTobject("{not json").screen_name);
    }

    [Fact]
    public void TimelineRoundTrips()
    {
        StatusListJson timeline = StatusListJson.textTobject(
            "{\"statuses\":[{\"id\":1,\"text\":\"微博\",\"user\":{\"id\":2,\"screen_name\":\"s\",\"location\":\"北京\"}}],\"total_number\":1,\"extra\":0}");
        Assert.Equal("北京", timeline.statuses[0].user.location);
        StatusListJson copy = StatusListJson.textTobject(timeline.objectTtext());
        Assert.Equal("微博", copy.statuses[0].text);
        Assert.Equal(1, copy.total_number);
        Assert.Empty(StatusListJson.textTobject("nothing").statuses);
    }

    [Fact]
    public void AccessTokenReplyRoundTrips()
    {
        AcckeyJson key = AcckeyJson.textTobject("{\"access_token\":\"t\",\"expires_in\":\"3600\",\"uid\":\"5\"}");
        Assert.Equal("t", key.access_token);
        Assert.Equal("5", AcckeyJson.textTobject(key.objectTtext()).uid);
        Assert.Null(AcckeyJson.textTobject("]").access_token);
    }

    [Fact]
    public void StartIsRefusedByTheRegistrationServer()
    {
        Assert.False(Program.RegCheck());
    }

    [Fact]
    public void RegistrationCallsAreRefusedOrFail()
    {
        Assert.Equal("refused", Tool.getInstance().send("hello"));
        Assert.Equal("0-1-refused -0", Tool.getInstance().RegOrLogon("{}", 0));
        // Pointing server at another address switches both calls to their failure results, "e" and
        // an empty string.
        Tool.getInstance().WriteConfig("server", "127.0.0.2");
        Assert.Equal("e", Tool.getInstance().RegOrLogon("{}", 1));
        Assert.Equal("", Tool.getInstance().send("hello"));
    }

    static void WaitFor(Func<bool> done)
    {
        // Polls up to 200 times at 50 ms, about ten seconds, pumping the message loop each time so
        // Invoke calls from judge's thread can complete on this UI thread.
        for (int i = 0; i < 200 && !done(); i++)
        {
            Application.DoEvents();
            Thread.Sleep(50);
        }
        Assert.True(done());
    }

    [Fact]
    public void MainWindowListsAccountsAndJudgeFlagsTheOldOne()
    {
        // Account 0 carries a time far in the past and is authorized; account 1 has no time and is
        // not.
        File.WriteAllText("LoginKey.ini", "[count]\r\ncount=2\r\n[user]\r\n0=old$s0$2000-01-01 10:00:00\r\n1=new$s1\r\n");
        DataCenter.getInstance().tspace = 600000;
        SinaDesk desk = new SinaDesk();
        Assert.Equal(new[] { "old", "new" }, DataCenter.oauthAll.Select(i => i.accountId));
        Assert.Equal("old", DataCenter.oauthOK.Single().accountId);
        Assert.Equal("new", DataCenter.oauthNo.Single().accountId);
        Assert.Same(desk, DataCenter.getInstance().sinaDesk);

        desk.Show();
        // judge is expected to strip the time from the old account's line in LoginKey.ini, leaving
        // id$secret.
        WaitFor(() => Config.getInstance().ReadConfig("LoginKey.ini", "user", "0") == "old$s0");
        WaitFor(() => Application.OpenForms.OfType<OauthErrorForm>().Any());
        DataGridView grid = desk.Controls.OfType<DataGridView>().Single();
        Assert.Equal("未授权", grid.Rows[0].Cells[2].Value);
        // The old item stays first in oauthOK while its isOauth flag turns false.
        Assert.False(DataCenter.oauthOK[0].isOauth);
        Assert.Equal(DataCenter.SEND_PLACE_TIME, DataCenter.SEND_TIME);
        desk.Close();
    }

    [Fact]
    public void AccountPoolFindsAndCycles()
    {
        foreach (string id in new[] { "a", "b", "c" })
        {
            OauthItem item = new OauthItem { accountId = id };
            DataCenter.oauthAll.Add(item);
            DataCenter.oauthOK.Add(item);
        }
        Assert.Equal("b", DataCenter.findOauthItem("b").accountId);
        Assert.Null(DataCenter.findOauthItem("B"));
        DataCenter.MARK_INDEX = 0;
        DataCenter center = DataCenter.getInstance();
        // getIndex advances MARK_INDEX before returning and wraps at the end of oauthOK: from 0
        // with three items it gives 1, 2, 0, 1.
        Assert.Equal(new[] { 1, 2, 0, 1 }, new[] { center.getIndex(), center.getIndex(), center.getIndex(), center.getIndex() });
    }

    [Fact]
    public void IniSettingsAreWrittenAndRead()
    {
        Config config = Config.getInstance();
        config.WriteConfig("new.ini", "Sec", "Key", " 值 ");
        config.WriteConfig("new.ini", "sec", "other", "2");
        config.WriteConfig("new.ini", "SEC", "KEY", "改");
        // Sections and keys match without regard to case, and a later write replaces the earlier
        // value.
        Assert.Equal("改", config.ReadConfig("new.ini", "sec", "key"));
        Assert.Equal("2", config.ReadConfig("new.ini", "Sec", "Other"));
        Assert.Equal("", config.ReadConfig("new.ini", "sec", "missing"));
        config.WriteConfig("new.ini", "sec", "long", new string('x', 300));
        // Values longer than the read buffer are cut: 300 characters read back as 254.
        Assert.Equal(254, config.ReadConfig("new.ini", "sec", "long").Length);

        Tool tool = Tool.getInstance();
        tool.WriteConfig("psw", "secret");
        tool.WriteConfig("http://example/");
        Assert.Equal("secret", tool.ReadConfig("psw"));
        tool.ReadConfig();
        Assert.Equal("http://example/", tool.url);
        // connect is built from the stored settings and ends with the password exactly as written,
        // including the space before the equals sign.
        Assert.EndsWith("password =secret", tool.connect);

        File.WriteAllText("getpl.ini", "[Getindex]\r\ncount=3\r\nindex=1\r\n[xxoo]\r\n1=评论\r\n");
        File.WriteAllText("LoginKey.ini", "[count]\r\ncount=2\r\n[user]\r\n1=id$secret\r\n");
        DataCenter.ReadConfig();
        Assert.Equal(new[] { 3, 1, 2 }, new[] { DataCenter.lineall, DataCenter.PLindex, DataCenter.Usercount });
        Assert.Equal("评论", DataCenter.ReadSinaPL("1"));
        Assert.Equal("id$secret", DataCenter.ReadSinaConfig("1"));
    }

    [Fact]
    public void AuthorizationErrorDialogShowsItsPictureAndCloses()
    {
        OauthErrorForm form = new OauthErrorForm();
        form.Show();
        Assert.NotNull(form.Controls.OfType<PictureBox>().Single().Image);
        form.Controls.OfType<Button>().Single().PerformClick();
        // The button closes the form, and closing a shown modeless form disposes it.
        Assert.True(form.IsDisposed);
    }

    /// <summary>
    /// Pack = 1 removes padding after the byte, so the struct is exactly five bytes: four for len,
    /// then one for type.
    /// </summary>
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
    struct Head
    {
        public int len;
        public byte type;
    }

    [Fact]
    public void HelpersFollowTheirRules()
    {
        Tool tool = Tool.getInstance();
        Assert.Equal(0, tool.string2Int("x"));
        Assert.Equal(12, tool.string2Int("12"));
        Assert.Equal(0, tool.string2Long(null));
        Assert.Equal(5000000000, tool.string2Long("5000000000"));
        // getNullLength pads by the difference: from 3 to 5 gives two spaces, and a negative
        // difference gives nothing.
        Assert.Equal("  ", Tool.getNullLength(3, 5, " "));
        Assert.Equal("", Tool.getNullLength(5, 3, " "));
        Assert.Equal("网络错误", Tool.getError(3, 10));
        Assert.Equal("发表太快，被频率限制", Tool.getError(4, 10));
        Assert.Equal("处理失败", Tool.getError(5, 10));
        // With one argument DateDiff counts whole hours since the given time: 90 minutes ago gives
        // 1, and an empty string gives a very large number.
        Assert.Equal(1, tool.DateDiff(DateTime.Now.AddMinutes(-90).ToString("yyyy-MM-dd HH:mm:ss")));
        Assert.True(tool.DateDiff("") > 100000);
        // With two times it gives the first minus the second in whole hours, truncated: 10:00
        // minus 11:30 gives -1; an empty time gives 0.
        Assert.Equal(-1, tool.DateDiff("2020-01-01 10:00:00", "2020-01-01 11:30:00"));
        Assert.Equal(0, tool.DateDiff("", "2020-01-01"));
        Assert.Equal("ababab", tool.repeatWord("ab", 3));
        Assert.Equal("ab", tool.repeatWord("ab", 0));

        byte[] bytes = Tool.StructToBytes(new Head { len = 258, type = 7 });
        // 258 is 0x102, stored little-endian as 2, 1, 0, 0, followed by type 7.
        Assert.Equal(new byte[] { 2, 1, 0, 0, 7 }, bytes);
        Assert.Equal(7, ((Head)Tool.BytesToStuct(bytes, typeof(Head))).type);
        Assert.Null(Tool.BytesToStuct(new byte[4], typeof(Head)));
    }

    [Fact]
    public void MachineIdsTakeTheirFailurePath()
    {
        // Both lookups are expected to fail in the test run and report that as an empty string.
        Assert.Equal("", Tool.getInstance().GetCpuID());
        Assert.Equal("", Tool.getInstance().GetHardDiskID());
    }
}
