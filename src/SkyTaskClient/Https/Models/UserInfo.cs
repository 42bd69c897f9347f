/*
 * Login reply as deserialized by DataRepository.GetUserId from the server's JSON.
 */
namespace SkyTaskClient.Https.Models
{
    /// <summary>
    /// 登录用户
    /// </summary>
    public class UserInfo
    {
        public string Token { get; set; }

        public string Nickname { get; set; }

        public string Avatar { get; set; }
    }
}
