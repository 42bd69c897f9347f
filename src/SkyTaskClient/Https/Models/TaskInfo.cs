namespace SkyTaskClient.Https.Models
{
    /// <summary>
    /// 任务：Level 4 重要紧急，3 重要不紧急，2 不重要紧急，1 不重要不紧急；Status 0 待完成；Beyond 逾期时不为空
    /// </summary>
    public class TaskInfo
    {
        public string Title { get; set; }

        public int Level { get; set; }

        public int Status { get; set; }

        public string End_time { get; set; }

        public string Beyond { get; set; }
    }
}
