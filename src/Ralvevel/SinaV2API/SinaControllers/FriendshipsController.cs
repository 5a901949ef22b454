/*
 * Wraps the follow and unfollow calls of the Sina API as true/false results. Each method makes its
 * own SinaApiService, sends the request for the given uid, and parses the JSON reply as a
 * SinaMUser. A reply that parses to a user with a positive id counts as success. The methods share
 * no state, and any exception from the service or the parser reaches the caller.
 */
using System;
using System.Web;
using Ralvevel.SinaV2API.SinaModels;
using Ralvevel.SinaV2API.SinaServices;
using Ralvevel.SinaV2API.Helpers;
namespace Ralvevel.SinaV2API.SinaControllers
{
    public static class FriendshipsController
    {
        /// <summary>
        /// 关注用户
        ///  [ POST /friendships/create ]
        /// Sina关注用户Controller
        /// </summary>
        /// <param name="oauth">oAuthSina对象</param>
        /// <param name="uid">用户的UID。</param>
        /// <returns>true：关注成功；false:关注失败。</returns>
        public static bool FriendshipsCreate(oAuthSina oauth, long uid)
        {
            try
            {
                // A new service object is created on every call, so nothing carries over between
                // follow requests.
                SinaApiService apiService = new SinaApiService();
                string responseValue;

                // The third argument is always null here; the raw response text is then parsed as
                // a user record.
                responseValue = apiService.friendships_create(oauth, uid, null);
                SinaMUser user = HttpUtil.ParseJson<SinaMUser>(responseValue);

                // A null parse result, or a parsed id of 0 or below, returns false instead of
                // throwing.
                if ((user != null) && (user.id > 0))
                    return true;
                else
                    return false;
            }
            catch (Exception ex) { throw ex; }
        }
        /// <summary>
        /// 取消关注某用户
        ///  [ POST /friendships/destroy ]
        /// Sina取消关注某用户Controller
        /// </summary>
        /// <param name="oauth">oAuthSina对象</param>
        /// <param name="uid">需要取消关注的用户UID。</param>
        /// <returns>true：取消关注成功；false:取消关注失败。</returns>
        public static bool FriendshipsDestroy(oAuthSina oauth, long uid)
        {
            try
            {
                // The unfollow path follows the same steps as FriendshipsCreate.
                SinaApiService apiService = new SinaApiService();
                string responseValue;

                responseValue = apiService.friendships_destroy(oauth, uid, null);
                SinaMUser user = HttpUtil.ParseJson<SinaMUser>(responseValue);

                // This uses the same success test as FriendshipsCreate: a parsed user with a
                // positive id means the unfollow went through.
                if ((user != null) && (user.id > 0))
                    return true;
                else
                    return false;
            }
            catch (Exception ex) { throw ex; }
        }
    }
}
