/*
 * Posts follow and unfollow requests as form data to the configured API base and returns the reply
 * body as UTF-8 text for the caller to interpret. Both public methods share one Post helper that
 * builds the form and handles HTTP errors, taking the token from the oAuthSina passed in on each
 * call.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using Ralvevel.SinaV2API.Helpers;

namespace Ralvevel.SinaV2API.SinaServices
{
    /// <summary>
    /// Sina API调用，返回API回复的文本；错误回复(4xx)也作为文本返回
    /// </summary>
    public class SinaApiService
    {
        /// <summary>
        /// 关注用户 [ POST friendships/create ]
        /// </summary>
        public string friendships_create(oAuthSina oauth, long uid, string screen_name)
        {
            return Post("friendships/create.json", oauth, uid, screen_name);
        }

        /// <summary>
        /// 取消关注用户 [ POST friendships/destroy ]
        /// </summary>
        public string friendships_destroy(oAuthSina oauth, long uid, string screen_name)
        {
            return Post("friendships/destroy.json", oauth, uid, screen_name);
        }

        private string Post(string api, oAuthSina oauth, long uid, string screen_name)
        {
            NameValueCollection form = new NameValueCollection();
            form["access_token"] = oauth.AccessToken;
            form["uid"] = uid.ToString();
            // screen_name is optional and only added when non-empty, so uid alone identifies the
            // user.
            if (!string.IsNullOrEmpty(screen_name))
                form["screen_name"] = screen_name;
            using (WebClient client = new WebClient())
            {
                try
                {
                    return Encoding.UTF8.GetString(client.UploadValues(SinaConfig.ApiUrl + api, "POST", form));
                }
                catch (WebException ex)
                {
                    // With no response, as when the connection itself fails, there is no body to
                    // return, so the exception propagates.
                    if (ex.Response == null)
                        throw;
                    // Callers must tell failures from successes by the body's content alone.
                    using (StreamReader reader = new StreamReader(ex.Response.GetResponseStream(), Encoding.UTF8))
                    {
                        return reader.ReadToEnd();
                    }
                }
            }
        }
    }
}
