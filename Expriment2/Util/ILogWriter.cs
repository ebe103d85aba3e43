/*
 * Error sink taking a message and an exception; RollbarWriter sends both to Rollbar.
 */
using System;

namespace Util
{
    public interface ILogWriter
    {
        void LogError(string message, Exception exception);
    }
}
