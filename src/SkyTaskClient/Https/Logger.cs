/*
 * Process-wide singleton that writes every call at Error level through a log4net logger named
 * after this class; the exception overload keeps the stack trace.
 */
using log4net;
using System;

namespace SkyTaskClient.Https
{
    /// <summary>
    /// 日志，写入 Log4net.config 配置的文件
    /// </summary>
    public class Logger
    {
        public static Logger Instance { get; } = new Logger();

        private readonly ILog log = LogManager.GetLogger(typeof(Logger));

        public void Log(Exception ex)
        {
            log.Error(ex.Message, ex);
        }

        public void Log(string message)
        {
            log.Error(message);
        }
    }
}
