/*
 * Every logging call ends in Write(string). It writes the message to standard error and then to
 * DebugLog's log file under one static lock, so lines from different threads do not interleave.
 * Any exception from either write is swallowed.
 */
using System;

namespace Mahjong
{
    // 例外と警告の記録（どのスレッドからも呼ばれる。ここでは例外を出さない）
    public class ErrorLog
    {
        private static object syncRoot = new object();

        //例外の発生場所（クラス名とメソッド名）を記録する
        public static void Write(string className, string methodName)
        {
            Write("例外発生：" + className + "." + methodName);
        }

        /// <summary>
        /// The note follows the method name after a single space.
        /// </summary>
        public static void LogExceptionMessage(string className, string methodName, string note)
        {
            Write("例外発生：" + className + "." + methodName + " " + note);
        }

        //警告を記録する
        public static void Write(string message)
        {
            try
            {
                lock (syncRoot)
                {
                    Console.Error.WriteLine(message);
                    DebugLog.AppendLogFile(message);
                }
            }
            catch (Exception)
            {
            }
        }

        //例外の内容を記録する
        public static void Write(Exception e)
        {
            Write(e.ToString());
        }
    }
}
