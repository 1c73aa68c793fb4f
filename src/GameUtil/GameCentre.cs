/*
 * Contract between UIManager and each game. A few calls drive the game's lifecycle: init, timer,
 * clear, stop and status text. Each Update...Response method takes one kind of server reply,
 * already decoded into balances (float), bets in play (int) and game objects.
 */
using System.Collections.Generic;
using Sfs2X.Entities.Data;

namespace GameUtil
{
    /// <summary>
    /// What UIManager calls on the current game. Every game class implements it; UIManager hands
    /// each server response on through it.
    /// </summary>
    public interface GameCentre
    {
        string gameNameR { get; }
        int gameTimeR { get; }

        void InitGame(string gameID, GameDeviceType deviceType);
        void UpdateGameTimer(int lagSecs, bool hide);
        void ClearGame();
        void StopGame();
        void UpdateStatusMsg(string msg);

        void UpdateAdjustPointResponse(float points);
        void UpdateTransferPointResponse(float points);
        /// <summary>
        /// Gives a game the whole state when it joins: a bet limit per bet size, bonus mode and
        /// value, recent spins, and gameStarted with psd for a round already under way.
        /// </summary>
        void UpdateInitResponse(float bal, int inplay, string roomID, int gTime, string rules, int singleBetL, int doubleBetL, int tripleBetL, bool powerSpinM, int powerSpinV,
            List<SpinHistory> spinHistory, bool gameStarted, PreviousSpinDetails psd, string spinID, string nextSpin, int totalGameT, string cardData, int roundData);
        void UpdateCurrentTimeResponse(int sec);
        void UpdateRoundTwoResponse(int sec, Dictionary<string, int> seatBet);
        void UpdateLuckyResponse(string luckyNumber, bool hasWin, float betAmount, float winAmount, TotalWinAmount totalWin, List<SpinHistory> spinHistory, float bal, string gID, bool powerSpinM, int powerSpinV);
        /// <summary>
        /// This call and the next pass the raw SmartFoxServer object and not decoded values, so
        /// implementations read its keys themselves.
        /// </summary>
        void UpdateCheckNetworkResponse(string cmd, SFSObject obj);
        void UpdateStopResponse(string cmd, SFSObject obj);
        void UpdateBettingResponse(ISFSObject dt, float bal, int betInplay);
        void UpdateDoubleResponse(float bal, int betInplay, ISFSArray seats);
        void UpdateClearResponse(float bal, int betInplay);
        void UpdateBonusResponse(bool powerMode, int powerValue);
        void UpdateResetResponse(ResetData rData);
        /// <summary>
        /// Gives the saved ticket as a GameHistory, the type the history lists and printed tickets
        /// use.
        /// </summary>
        void UpdateBetSavedResponse(GameHistory ticketData, float balance, string ticketID, string nextSpinHis);
        void UpdateClaimTicketResponse(string ticketID, float bal);
        void UpdateAutoClaimResponse(bool autoC);
        void UpdateClaimTodayTicketResponse(float bal);
        void UpdateNotClaimedResponse(string cmd, SFSObject obj);
        void UpdateDeleteResponse(string tid, float balance);
        void UpdateBetResponse(float bal, int betInplay);
        void UpdateBetErrorResponse();
        void UpdateBetNotSavedResponse(float bal);
        void UpdateStopBettingResponse();
    }
}
