using System;

namespace GameUtil
{
    // thrown by a seat when the chip would pass the bet limit
    public class MaxLimitReachedException : Exception
    {
    }
}
