/*
 * Routes log, warning, error and exception messages through four replaceable delegates that
 * default to the console. setLoggers swaps all four at once, and each logging call forwards to its
 * delegate.
 */
using System;
namespace SynoRel
{
    //define this in unity.
    public static class LogUtil
    {

        private static Action<object> logger = (obj) => Console.WriteLine(obj.ToString());

        private static Action<object> warningLogger = (obj) => Console.WriteLine(obj.ToString());

        private static Action<object> errorLogger = (obj) => Console.WriteLine(obj.ToString());

        /// <summary>
        /// By default only the message is printed, without the stack trace.
        /// </summary>
        private static Action<Exception> exceptionLogger = (ex) => Console.WriteLine(ex.Message);


        public static void setLoggers(Action<object> logger, Action<object> warningLogger, Action<object> errorLogger, Action<Exception> exceptionLogger)
        {
            // Each argument is stored as given, so a null one makes its matching log call throw
            // NullReferenceException.
            LogUtil.logger = logger;
            LogUtil.warningLogger = warningLogger;
            LogUtil.errorLogger = errorLogger;
            LogUtil.exceptionLogger = exceptionLogger;
        }

        public static void log(object obj)
        {

            logger(obj);
        }

        public static void logWarning(object obj)
        {

            warningLogger(obj);
        }

        public static void logError(object obj)
        {

            errorLogger(obj);

        }

        public static void logException(Exception ex)
        {
            exceptionLogger(ex);
        }

        /// <summary>
        /// Shares the general sink with log.
        /// </summary>
        public static void logLine(string msg)
        {
            logger(msg);
        }
    }
}
