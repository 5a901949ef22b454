namespace SinaWb
{
    /// <summary>
    /// One account of LoginKey.ini: its key in section user, its id and secret, and the time of
    /// its authorization when it is authorized.
    /// </summary>
    public class OauthItem
    {
        public int index;
        public string accountId;
        public string accountSecret;
        public string time;
        public bool isOauth;
    }
}
