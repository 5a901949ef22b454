/*
 * Holds OAuth2 client settings and an access token; the example caller sets AccessToken before
 * passing this object to FriendshipsController calls.
 */
namespace Ralvevel.SinaV2API
{
    /// <summary>
    /// OAuth2 设置与访问凭证
    /// </summary>
    public class oAuthSina
    {
        public string ClientId { get; set; }
        public string ClientSecret { get; set; }
        public string RedirectUri { get; set; }
        /// <summary>
        /// 访问凭证，API调用时发送
        /// </summary>
        public string AccessToken { get; set; }
    }
}
