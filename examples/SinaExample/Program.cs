using System;
using Ralvevel.SinaV2API;
using Ralvevel.SinaV2API.Entitys;
using Ralvevel.SinaV2API.SinaControllers;
using Ralvevel.SinaV2API.SinaServices;

// Example caller of Ralvevel.SinaV2API: registers the key of App.config, caches an access token
// in the application cache, then follows and unfollows a user through the API of App.config.
class Program
{
    static void Main(string[] args)
    {
        long uid = args.Length > 0 ? long.Parse(args[0]) : 1904178193;
        SinaApp.RegisterKey("SinaAppKey");
        Console.WriteLine("AppKey: " + SinaApp.Application.AppKey);

        SinaBase.Init(ApiCacheMode.Cache, 60);
        SinaBase.UpdateCache("example-token");
        Console.WriteLine("HasCache after UpdateCache: " + SinaBase.HasCache);
        SinaBase.ClearCache();
        Console.WriteLine("HasCache after ClearCache: " + SinaBase.HasCache);

        oAuthSina oauth = SinaBase.oAuth();
        oauth.AccessToken = "example-token";
        Console.WriteLine("Follow " + uid + ": " + FriendshipsController.FriendshipsCreate(oauth, uid));
        Console.WriteLine("Unfollow " + uid + ": " + FriendshipsController.FriendshipsDestroy(oauth, uid));
    }
}
