/*
 * Plain record of four public string fields, with no behaviour or validation.
 */
namespace SinaWb
{
    public class UserInfo
    {
        public string QQ;
        public string RegNub;
        public string ValidDate;
        public string Permission;
    }
}
