using System;

namespace GameUtil
{
    // thrown by a seat when the balance can't cover the chip
    public class NotEnoughCoinsException : Exception
    {
    }
}
