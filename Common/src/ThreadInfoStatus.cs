/*
 * Thread states. Unknown is 0, so an uninitialized field reads as Unknown.
 */
using System;

namespace Common
{
    public enum ThreadInfoStatus
    {
        Unknown = 0,
        Waiting = 1,
        Running = 2,
        Finished = 3,
        Canceled = 4,
        Paused = 5
    } // Enum ThreadInfoStatus
}
