/*
 * Keeps only the five values the reports total. The constructor takes the whole ticket but stores
 * just the played and won chips, the claimed and cancelled flags and stockzPoint.
 */
using System.Collections.Generic;

/// <summary>
/// One ticket of a roulette report; the reports total its points.
/// </summary>
public class GameSummaryC
{
    public int playedChips;
    public int winChips;
    public bool claimed;
    public bool cancelled;
    public double stockzPoint;

    public GameSummaryC(string gameName, string deviceType, string gameID, int playedChips, int winChips, bool claimed, int ticketId, List<GameUtil.Bets> bets1,
        List<GameUtil.Bets> bets2, List<GameUtil.Bets> bets3, string luckyNo, int bonusSpinVal, string drawTime, string ticketTime, bool cancelled, double stockzPoint)
    {
        this.playedChips = playedChips;
        this.winChips = winChips;
        this.claimed = claimed;
        this.cancelled = cancelled;
        this.stockzPoint = stockzPoint;
    }
}
