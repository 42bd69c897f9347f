/*
 * One message item as Json.NET deserializes it from the server's message list reply.
 */
namespace SkyTaskClient.Https.Models
{
    /// <summary>
    /// 消息
    /// </summary>
    public class Notice
    {
        public int Id { get; set; }

        public int Eid { get; set; }

        public int Level { get; set; }

        public string Content { get; set; }
    }
}
