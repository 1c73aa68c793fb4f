namespace GameUtil
{
    /// <summary>
    /// Split indicator texts of the roulette tables, by how many numbers a bet covers, with what it pays.
    /// </summary>
    public class ButtonSplits
    {
        public const string Single1 = "SINGLE 35:1";
        public const string Split2 = "SPLIT 17:1";
        public const string Street3 = "STREET 11:1";
        public const string Corner4 = "CORNER 8:1";
        public const string TopLine5 = "TOP LINE 6:1";
        public const string Line6 = "LINE 5:1";
        public const string Split12 = "DOZEN 2:1";
        public const string Split18 = "EVEN CHANCE 1:1";
    }
}
