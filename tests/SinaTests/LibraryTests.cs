/*
 * Tests the SinaV2API library: key registration from the test configuration, each token cache mode
 * inside a simulated ASP.NET host, follow and unfollow against the configured API, and JSON
 * parsing and binary serialization of the models. Parallel runs are turned off for the whole
 * assembly, since these tests and ProgramTests change shared static state such as
 * SinaApp.Application, singletons and the current directory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Web;
using System.Web.SessionState;
using Ralvevel.SinaV2API;
using Ralvevel.SinaV2API.Entitys;
using Ralvevel.SinaV2API.Helpers;
using Ralvevel.SinaV2API.SinaControllers;
using Ralvevel.SinaV2API.SinaModels;
using Ralvevel.SinaV2API.SinaServices;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class LibraryTests
{
    static LibraryTests()
    {
        // Gives the test domain the application paths ASP.NET reads when its runtime types are
        // first used outside a web server.
        AppDomain.CurrentDomain.SetData(".appVPath", "/");
        AppDomain.CurrentDomain.SetData(".appPath", AppDomain.CurrentDomain.BaseDirectory);
    }

    [Fact]
    public void RegisterKeyLoadsTheConfiguredKeyAndUnregisteredReadThrows()
    {
        SinaApp.Application = null;
        Assert.Throws<ArgumentException>(() => SinaApp.Application);
        Assert.ThrowsAny<Exception>(() => SinaApp.RegisterKey("NoSuchKey"));

        SinaApp.RegisterKey("SinaAppKey");
        Assert.Equal("SinaAppKey", SinaApp.Application.AppName);
        Assert.Equal("1234567890", SinaApp.Application.AppKey);
    }

    /// <summary>
    /// Runs the body in an application domain of its own with what ASP.NET does as host: a
    /// request (with the cookie named in the domain's data "cookie"), its response and a session.
    /// Once a request exists, Mono reads settings as a web application, so the rest of the tests
    /// stay outside.
    /// </summary>
    static void InHost(object mode, string cookie, CrossAppDomainDelegate body)
    {
        // The new domain reuses this domain's base directory and configuration file so RegisterKey
        // finds the same appSettings.
        AppDomainSetup setup = new AppDomainSetup();
        setup.ApplicationBase = AppDomain.CurrentDomain.BaseDirectory;
        setup.ConfigurationFile = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;
        AppDomain domain = AppDomain.CreateDomain("host", null, setup);
        // Values cross into the domain through SetData because the bodies are static methods; a
        // CrossAppDomainDelegate cannot carry captured local state across.
        domain.SetData("mode", mode);
        domain.SetData("cookie", cookie);
        try
        {
            domain.DoCallBack(body);
        }
        finally
        {
            AppDomain.Unload(domain);
        }
    }

    static void Host()
    {
        SinaApp.RegisterKey("SinaAppKey");
        // The mode arrives boxed from InHost; the 30-minute timeout is what ReadsAndWritesCookies
        // checks with its 29-minute bound.
        SinaBase.Init((ApiCacheMode)AppDomain.CurrentDomain.GetData("mode"), 30);
        AppDomain.CurrentDomain.SetData(".appVPath", "/");
        // A request for the site root with an empty query, and a response writing to a discarded
        // StringWriter; the session and cookie branches read this context.
        HttpContext.Current = new HttpContext(new HttpRequest("", "http://localhost/", ""), new HttpResponse(new StringWriter()));
        string cookie = (string)AppDomain.CurrentDomain.GetData("cookie");
        // Only the cookie test supplies a value, under SinaAppKey, the app name the cache uses for
        // its entry.
        if (cookie != null)
            HttpContext.Current.Request.Cookies.Add(new HttpCookie("SinaAppKey", cookie));
        SessionStateUtility.AddHttpSessionStateToContext(HttpContext.Current, new HttpSessionStateContainer("id",
            new SessionStateItemCollection(), new HttpStaticObjectsCollection(), 20, true,
            HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
    }

    static void KeepsAndClears()
    {
        Host();
        Assert.False(SinaBase.HasCache);
        SinaBase.UpdateCache("token");
        Assert.True(SinaBase.HasCache);
        SinaBase.ClearCache();
        Assert.False(SinaBase.HasCache);
    }

    [Theory]
    [InlineData(ApiCacheMode.Session)]
    [InlineData(ApiCacheMode.Cache)]
    public void CacheKeepsAndClearsTheToken(ApiCacheMode mode)
    {
        InHost(mode, null, KeepsAndClears);
    }

    static void ReadsAndWritesCookies()
    {
        Host();
        Assert.True(SinaBase.HasCache);
        SinaBase.UpdateCache("token");
        HttpCookie sent = HttpContext.Current.Response.Cookies["SinaAppKey"];
        Assert.Equal("token", sent.Value);
        // UpdateCache writes a cookie expiring 30 minutes ahead, Init's timeout, so 29 leaves a
        // minute of slack for the test's own run time.
        Assert.True(sent.Expires > DateTime.Now.AddMinutes(29));
        SinaBase.ClearCache();
        Assert.True(HttpContext.Current.Response.Cookies["SinaAppKey"].Expires < DateTime.Now);
    }

    [Fact]
    public void CookiesModeReadsTheRequestAndWritesTheResponse()
    {
        InHost(ApiCacheMode.Cookies, "from-browser", ReadsAndWritesCookies);
    }

    [Fact]
    public void FollowAndUnfollowThroughTheApi()
    {
        oAuthSina oauth = SinaBase.oAuth();
        // The assertions expect each call to succeed once and its repeat to fail, so the token is
        // new on each run.
        oauth.AccessToken = "test-" + Guid.NewGuid();
        long uid = 1904178193;
        Assert.True(FriendshipsController.FriendshipsCreate(oauth, uid));
        Assert.False(FriendshipsController.FriendshipsCreate(oauth, uid));
        Assert.True(FriendshipsController.FriendshipsDestroy(oauth, uid));
        Assert.False(FriendshipsController.FriendshipsDestroy(oauth, uid));

        oauth.AccessToken = null;
        Assert.Contains("auth", new SinaApiService().friendships_create(oauth, uid, null));
        Assert.False(FriendshipsController.FriendshipsCreate(oauth, uid));
    }

    [Fact]
    public void ModelsParseFallBackAndSerialize()
    {
        SinaMStatusList list = HttpUtil.ParseJson<SinaMStatusList>(
            "{\"statuses\":[{\"id\":3,\"text\":\"微博\",\"user\":{\"id\":7,\"screen_name\":\"s\"}}],\"next_cursor\":4094811244871021,\"total_number\":1}");
        Assert.Equal("微博", list.statuses[0].text);
        // The cursor exceeds the int range, so next_cursor must be a 64-bit field for this to
        // hold.
        Assert.Equal(4094811244871021, list.next_cursor);
        Assert.Equal(7, list.statuses[0].user.id);
        Assert.Null(HttpUtil.ParseJson<SinaMComment>("not json"));

        SinaMOwer owner = new SinaMOwer();
        Assert.Equal(1899952770, owner.id);
        Assert.Equal("示例站点", owner.name);
        owner.id = 5;
        owner.name = "n";
        Assert.Equal(5, owner.id);
        Assert.Equal("n", owner.name);

        SinaMUserList users = new SinaMUserList();
        users.users = new List<SinaMUser> { new SinaMUser { id = 9, screen_name = "屏幕名" } };
        users.total_number = 1;
        MemoryStream stream = new MemoryStream();
        // A binary round trip needs SinaMUserList and SinaMUser marked Serializable, and the copy
        // must keep non-ASCII names intact.
        new BinaryFormatter().Serialize(stream, users);
        stream.Position = 0;
        SinaMUserList copy = (SinaMUserList)new BinaryFormatter().Deserialize(stream);
        Assert.Equal("屏幕名", copy.users[0].screen_name);
        Assert.Equal(1, copy.total_number);
    }
}
