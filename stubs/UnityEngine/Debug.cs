// Stand-in for the engine's UnityEngine.Debug: each message is one line on Console.Out and in the player log
// (<persistentDataPath>/output_log.txt), and raises Application.logMessageReceived.
using System;
using System.IO;

namespace UnityEngine
{
    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public static class Debug
    {
        private const string k_playerLog = "output_log.txt";

        private static readonly object s_lock = new object();

        public static bool isDebugBuild
        {
            // This is always false here, whereas Unity reports true in the editor and in
            // development builds.
            get { return false; }
        }

        public static void Log(object a_message)
        {
            Write(LogType.Log, a_message, string.Empty);
        }

        public static void Log(object a_message, Object a_context)
        {
            // The context object is dropped here, whereas Unity keeps it so that its editor
            // console can point to that object.
            Write(LogType.Log, a_message, string.Empty);
        }

        public static void LogWarning(object a_message)
        {
            Write(LogType.Warning, a_message, string.Empty);
        }

        public static void LogWarning(object a_message, Object a_context)
        {
            Write(LogType.Warning, a_message, string.Empty);
        }

        public static void LogError(object a_message)
        {
            Write(LogType.Error, a_message, string.Empty);
        }

        public static void LogError(object a_message, Object a_context)
        {
            Write(LogType.Error, a_message, string.Empty);
        }

        public static void LogException(Exception a_exception)
        {
            Write(LogType.Exception, a_exception.GetType().Name + ": " + a_exception.Message, a_exception.StackTrace ?? string.Empty);
        }

        public static void LogException(Exception a_exception, Object a_context)
        {
            LogException(a_exception);
        }

        public static void LogFormat(string a_format, params object[] a_args)
        {
            Write(LogType.Log, string.Format(a_format, a_args), string.Empty);
        }

        public static void LogErrorFormat(string a_format, params object[] a_args)
        {
            Write(LogType.Error, string.Format(a_format, a_args), string.Empty);
        }

        private static void Write(LogType a_type, object a_message, string a_stackTrace)
        {
            string text = a_message == null ? "Null" : a_message.ToString();
            lock (s_lock)
            {
                string line = "[" + a_type + "] " + text + Environment.NewLine;
                if (a_type == LogType.Exception && a_stackTrace.Length > 0)
                {
                    line += a_stackTrace + Environment.NewLine;
                }
                Console.Out.Write(line);
                Directory.CreateDirectory(Application.persistentDataPath);
                File.AppendAllText(Path.Combine(Application.persistentDataPath, k_playerLog), line);
            }
            Application.RaiseLog(text, a_stackTrace, a_type);
        }
    }
}
