namespace SkyTaskClient.Https.Models
{
    /// <summary>
    /// 接口返回结果
    /// </summary>
    public class ResultInfo
    {
        public string Status { get; set; }
    }
}
