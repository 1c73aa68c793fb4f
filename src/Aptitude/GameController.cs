/*
 * Receives the game server's extension responses over a SmartFox connection wrapper, copies their
 * values into shared fields, and passes them on to the UI manager through its Update methods. One
 * listener method branches on the command string, reads that command's keys and hands the parsed
 * values to the matching UIManager call. Connection, lobby, room, logout and ping events come
 * through separate handlers. These are registered in Awake and Start, and Start then opens the
 * connection. Balance, ticket and spin identifiers are kept in fields that the handlers overwrite
 * and other components can read. Extension responses are only delivered between AddListener and
 * RemoveListener, and every teardown path calls RemoveListener.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using System.Collections.Generic;
using System;

namespace Aptitude
{
    public class GameController : MonoBehaviour
    {
        /// <summary>
        /// Cached by the Instance getter; it stays null until the first lookup finds a
        /// GameController in the scene.
        /// </summary>
        private static GameController instance;

        /// <summary>
        /// Lazy accessor: the first read searches the scene and caches the result, later reads
        /// return the cached object. If no GameController exists the getter returns null and
        /// searches again on the next read.
        /// </summary>
        public static GameController Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<GameController>();
                }

                return instance;
            }
        }

        /// <summary>
        /// Next-spin value from the latest init or reset response; bet_saved fills its own
        /// nextSpinHis instead.
        /// </summary>
        [HideInInspector] public string nextSpin;
        /// <summary>
        /// Once true, OnPingPong ignores further pings, so only one lag reading is applied to the
        /// game timer until another component sets it back to false.
        /// </summary>
        internal bool lagProcessed;
        public string userName;
        /// <summary>
        /// Typed float, but almost every handler stores a truncated whole number, e.g. a server
        /// balance of 12.75 is stored as 12.
        /// </summary>
        public float playerBalance;
        public bool playerBonus;
        
        [HideInInspector] public string nextSpinHis;
        [HideInInspector] public string ticketID;
        public string gameID;
        public string spinID;
        /// <summary>
        /// Prize per section, filled from the init response's prize_chips; only the first prize
        /// seen for a section is kept, even across repeated init responses.
        /// </summary>
        public Dictionary<int, int> betPriceMap = new Dictionary<int, int>();
        /// <summary>
        /// Last ping lag converted from milliseconds to seconds, e.g. 2300 becomes 2.3.
        /// </summary>
        private float lagInSecs;

        /// <summary>
        /// Room names from the lobby data, replaced in full on each lobby update.
        /// </summary>
        internal List<string> assginedGames = new List<string>();
        public List<GameUtil.GameHistory> gameHistory = new List<GameUtil.GameHistory>();
        /// <summary>
        /// Computed on every read by passing a fixed base address through Settings.Url; nothing is
        /// cached.
        /// </summary>
        public static string baseURL
        {
            get
            {
                var email = Settings.Url("http://203.0.113.10:8040/gameserver/");
                return email;
            }
        }

        /// <summary>
        /// Subscribes to ping results in Awake, before Start runs, so the lag handler is in place
        /// before the connection is opened.
        /// </summary>
        void Awake()
        {
            SFSConnect.Instance.onPingPong += OnPingPong;
        }

        /// <summary>
        /// Every connection and room handler is attached before Reconnect runs, so the events
        /// raised by the first connection attempt find a subscriber. OnConnection matters most
        /// here, because Reconnect may call it directly.
        /// </summary>
        void Start()
        {
            //Register mysmartfox events
            SFSConnect.Instance.onConnection += OnConnection;
            SFSConnect.Instance.onUDPInitFailure += OnUDPInitFailure;
            SFSConnect.Instance.onUDPInitSuccess += OnUDPInitSuccess;
            SFSConnect.Instance.onLobbyDataRecieved += OnLobbyDataRecieved;
            SFSConnect.Instance.onRoomJoined += OnRoomJoined;
            SFSConnect.Instance.onConnectionLost += OnConnectionLost;
            SFSConnect.Instance.onLogout += OnLogout;
            SFSConnect.Instance.onUserLeaveRoom += OnUserLeaveRoom;

            // Keeps the application running while it is in the background, so the connection keeps
            // being serviced when the window loses focus.
            Application.runInBackground = true;
            //Connect to server
            Reconnect();
        }

        /// <summary>
        /// Login fields are disabled first; OnConnection(true) later enables the login UI. An
        /// already open connection skips the handshake and goes straight to OnConnection(true). In
        /// every other case SmartFox is initialised again.
        /// </summary>
        public void Reconnect()
        {
            UIManager.Instance.loginPanel.EnableInputFields(false);

            if (!SFSConnect.IsInitialized)
            {
                SFSConnect.Instance.InitSmartFox();
            }
            else
            {
                if (SFSConnect.IsConnected)
                {
                    OnConnection(true);
                }
                else
                {
                    SFSConnect.Instance.InitSmartFox();
                }
            }
        }

        /// <summary>
        /// Each call adds another subscription under C# delegate rules, so two calls without a
        /// RemoveListener in between make every response get handled twice.
        /// </summary>
        public void AddListener()
        {
            SFSConnect.Instance.onExtensionResponse += OnExtensionResponse;
        }

        /// <summary>
        /// Removing a handler that is not subscribed does nothing, so the teardown paths can call
        /// this even when AddListener never ran.
        /// </summary>
        public void RemoveListener()
        {
            SFSConnect.Instance.onExtensionResponse -= OnExtensionResponse;
        }

        #region response receiver

        /// <summary>
        /// Branches on the command name and reads a fixed set of keys for each command. Any missing
        /// key, bad cast or null value throws; the catch below logs it, so the rest of that branch
        /// is skipped. Fields assigned before the throw keep their new values.
        /// </summary>
        void OnExtensionResponse(string cmd, ISFSObject dt)
        {
            try
            {

                Debug.Log("OnExtensionResponse :cmd - " + cmd + " "+ DateTime.Now);
                // A null command falls through without reaching any branch. Commands with no
                // branch below are ignored without logging anything more.
                if (cmd != null)
                {
                    if (cmd == "adjust_points")
                    {
                        // The cast keeps only the whole part of the server value, e.g. 40.6
                        // becomes 40.0.
                        float adjustPointsBalance = (int)dt.GetFloat("adjust_points");
                        UIManager.Instance.UpdateAdjustPointsResponse(adjustPointsBalance);
                    }
                    else if (cmd == "transfer_points")
                    {
                        float transferPointsBalance = (int)dt.GetFloat("transfer_points");
                        UIManager.Instance.UpdateTransferPointsResponse(transferPointsBalance);
                    }
                    else if (cmd == "init")
                    {
                        // The display name comes from the SmartFox user found by this id. If the
                        // lookup returns null, reading u.Name throws and the whole init response
                        // is dropped through the catch.
                        int userID = dt.GetInt("id");
                        User u = SFSConnect.Instance.GetUserById(userID);
                        playerBonus = dt.GetBool("psa");
                        Debug.Log("Player Bonus: " + playerBonus);
                        string name = u.Name;
                        playerBalance = (int)dt.GetFloat("balance");
                        int inPlay = dt.GetInt("inPlay");
                        int spinNo = dt.GetInt("spin_no");
                        string spinNumber = spinNo.ToString();
                        int sec = dt.GetInt("sec");
                        int gameTimer = dt.GetInt("game_time");
                        var roundHistories = new List<GameUtil.SpinHistory>();
                        // Each item becomes a SpinHistory holding the lucky number, the bonus and
                        // the time. The list keeps the server's order.
                        var spinHistories = dt.GetSFSArray("result");
                        foreach (ISFSObject item in spinHistories)
                        {
                            var sTime = item.GetText("time");
                            var spinHistory = new GameUtil.SpinHistory(item.GetText("lucky_no"), item.GetInt("bonus"), sTime);
                            roundHistories.Add(spinHistory);
                        }
                        var rules = dt.GetText("rules");
                        var singleBetLimit = dt.GetFloat("single_bet_limit");
                        var doubleBetLimit = dt.GetFloat("double_bet_limit");
                        var tripleBetLimit = dt.GetFloat("triple_bet_limit");
                        var powerSpinMode = dt.GetBool("power_spin_mode");
                        // When the mode is off the multiplier is forced to 1, so the UI always
                        // gets a usable value; the server's power_spin_value is only read in the
                        // on case.
                        int powerSpinValue = 0;
                        if(powerSpinMode)
                        {
                            powerSpinValue = dt.GetInt("power_spin_value");
                        } else
                        {
                            powerSpinValue = 1;
                        }
                        Debug.Log("powerSpinMode: " + powerSpinMode);
                        Debug.Log("powerSpinValue: " + powerSpinValue);
                        var betPrices = dt.GetSFSArray("prize_chips");
                        // A missing or empty prize_chips array leaves betPriceMap as it was.
                        // Sections already present keep their first prize.
                        if (betPrices != null && betPrices.Count > 0)
                        {
                            foreach (SFSObject obj in betPrices)
                            {
                                var prize = obj.GetInt("prize");
                                var section = obj.GetInt("section");
                                if (!betPriceMap.ContainsKey(section))
                                {
                                    betPriceMap.Add(section, prize);
                                }
                            }
                        }
                        bool started = dt.GetBool("started");
                        // Defaults for the previous-spin details. Each is replaced only when the
                        // server includes its key, so a response without them reports unclaimed,
                        // zero chips, no bets and ids of 0.
                        var claimed = false;
                        var unClaimedChips = 0.0f;
                        var betDetails = new List<GameUtil.BetDetails>();
                        long gameID = 0;
                        long lastGameID = 0;
                        if (dt.ContainsKey("claimed"))
                        {
                            claimed = dt.GetBool("claimed");
                        }

                        if (dt.ContainsKey("un_claimed_chips"))
                        {
                            unClaimedChips = dt.GetFloat("un_claimed_chips");
                        }
                       
                        if (dt.ContainsKey("bets"))
                        {
                            ISFSArray bets = dt.GetSFSArray("bets");
                            foreach (SFSObject obj in bets)
                            {
                                // grp_id is optional per bet and becomes an empty string when
                                // absent; seats and chips are required.
                                string groupID = obj.ContainsKey("grp_id") ? obj.GetText("grp_id") : string.Empty;
                                var seatNumber = obj.GetText("seats");
                                var chip = obj.GetInt("chips");
                                var betD = new GameUtil.BetDetails(groupID, seatNumber, chip);

                                betDetails.Add(betD);
                            }
                        }
                        if (dt.ContainsKey("game_id"))
                        {
                            gameID = dt.GetLong("game_id");
                        }
                        if (dt.ContainsKey("last_game_id"))
                        {
                            lastGameID = dt.GetLong("last_game_id");
                        }

                        // Unclaimed chips are truncated to an int here, e.g. 7.9 becomes 7.
                        var previousSpinDetails = new GameUtil.PreviousSpinDetails(claimed, (int)unClaimedChips, betDetails, gameID, lastGameID);
                        nextSpin = dt.GetText("next_spin");
                        // The spin id reuses the game id read above, which stays 0 when the key is
                        // missing.
                        spinID = gameID.ToString();
                        bool autoClaim = dt.GetBool("auto_claim");
                        var luckyNumber = dt.GetText("lucky_no");
                        var round = dt.GetInt("round");
                        // Everything parsed above goes to the UI in one call. The balance passed
                        // is the field that was just truncated.
                        UIManager.Instance.UpdateInitResponse(name, playerBalance, inPlay, spinNumber, sec, rules, singleBetLimit, doubleBetLimit, tripleBetLimit,
                            powerSpinMode, powerSpinValue, roundHistories, started, previousSpinDetails, spinID, nextSpin, autoClaim, gameTimer,
                            luckyNumber,round);
                    }
                    else if (cmd == "timer")
                    {
                    }
                    else if (cmd == "current_time")
                    {
                        // The server's remaining seconds are passed through unchanged.
                        int gameTimer = dt.GetInt("sec");
                        UIManager.Instance.UpdateCurrentTimeResponse(gameTimer);
                    }
                    else if (cmd == "R_2")
                    {
                        int second = 0;
                        var chipList = new Dictionary<string, int>();
                        // Each seat name is added as a dictionary key. A seat that appears twice
                        // makes Dictionary.Add throw, and the catch then skips the UI update for
                        // the whole response.
                        var seats = dt.GetSFSArray("bet");
                        if (dt.ContainsKey("bet"))
                        {
                            foreach (SFSObject item in seats)
                            {
                                Debug.Log("Seat: " + item.GetText("seat") + "  Value: " + (int)item.GetLong("chip"));
                                chipList.Add(item.GetText("seat"), (int)item.GetLong("chip"));
                            }
                        }
                        // Seconds default to 0 when the key is absent.
                        if (dt.ContainsKey("sec"))
                        {
                            second = dt.GetInt("sec");
                        }
                        UIManager.Instance.UpdateRoundTwoResponse(second, chipList);
                    }

                    else if (cmd == "lucky")
                    {
                        var powerSpinValue = dt.GetInt("psv");
                        Debug.Log(powerSpinValue + " psv");
                        bool powerSpinMode;
                        // The mode is not sent directly; it is taken as on only for a multiplier
                        // above 1, so psv 1 or 0 means off.
                        if (powerSpinValue > 1)
                        {
                            powerSpinMode = true;
                        }else
                        {
                            powerSpinMode = false;
                        }
                        playerBonus = dt.GetBool("psa");
                        var luckyNumber = dt.GetText("tc");
                        Debug.Log("Lucky Number: " + luckyNumber);
                        var isWin = false;
                        var winAmount = 0.0f;
                        float singleWon = 0.0f;
                        float doubleWon = 0.0f;
                        float tripleWon = 0.0f;
                        float andarWinAmount = 0.0f;
                        float baharWinAmount = 0.0f;
                        var totalWinAmount = new GameUtil.TotalWinAmount();

                        // The win key decides the whole win block. Without it isWin stays false,
                        // every amount stays 0 and playerBalance is left unchanged. With it, the
                        // three bet-type wins are required and the andhar and bahar wins are
                        // optional.
                        if (dt.ContainsKey("win"))
                        {
                            isWin = true;
                            winAmount = dt.GetFloat("win");
                            Debug.Log("Win Amount: " + winAmount);
                            singleWon = dt.GetFloat("single_bet_won");
                            doubleWon = dt.GetFloat("double_bet_won");
                            tripleWon = dt.GetFloat("triple_bet_won");
                            totalWinAmount.singleWin = singleWon;
                            totalWinAmount.doubleWin = doubleWon;
                            totalWinAmount.tripleWin = tripleWon;

                            if(dt.ContainsKey("andhar_bet_won"))
                            {
                                andarWinAmount = dt.GetFloat("andhar_bet_won");
                               totalWinAmount.andarWin = andarWinAmount;
                            }
                            if (dt.ContainsKey("bahar_bet_won"))
                            {
                                baharWinAmount = dt.GetFloat("bahar_bet_won");
                                totalWinAmount.baharWin = baharWinAmount;
                            }
                           

                            // The balance is updated only on a win; a losing round keeps the
                            // previous balance in the field passed to the UI below.
                            playerBalance = (int)dt.GetFloat("balance");
                        }
                        // The round id arrives as an int and is passed to the UI as a string.
                        var gid = dt.GetInt("gid").ToString();
                        var roundHistories = new List<GameUtil.SpinHistory>();
                        var spinHistories = dt.GetSFSArray("lucky_nos");
                        foreach (ISFSObject item in spinHistories)
                        {
                            var sTime = item.GetText("time");
                            var spinHistory = new GameUtil.SpinHistory(item.GetText("lucky_no"), item.GetInt("bonus"), sTime);
                            roundHistories.Add(spinHistory);
                        }

                        var betAmount = dt.GetFloat("bet");

                        UIManager.Instance.UpdateLuckyResponse(luckyNumber, isWin, betAmount, winAmount, totalWinAmount, roundHistories, playerBalance, gid, powerSpinMode, powerSpinValue);
                    }
                    else if (cmd == "bet_saved")
                    {
                        // The bet_data object carries the ticket details; the balance, ticket id
                        // and next spin written to the fields below come from the outer response
                        // instead.
                        var betData = (SFSObject)dt.GetSFSObject("bet_data");
                        var gameId = (int)betData.GetInt("game_id");
                        var gameIdStr = gameId.ToString();
                        // The game id is split at half its length, rounded down, and the game type
                        // code goes in between. For 12345 the length is 2, so TC1 gives "12" +
                        // "TC" + "345" = "12TC345". Types not listed, such as RT2 or DC_AB1, keep
                        // the plain digits.
                        var length = gameIdStr.Length / 2;

                        var firstPart = gameIdStr.Substring(0, length);
                        var secondpart = gameIdStr.Substring(length, (gameIdStr.Length - length));
                        switch (UIManager.Instance.gameType)
                        { 
                            case GameType.TC1:
                                gameIdStr = firstPart + "TC"+ secondpart;
                                break;
                            case GameType.DC1:
                                gameIdStr = firstPart + "DC"+secondpart;
                                break;
                            case GameType.STW2:
                            case GameType.STW1:
                                gameIdStr = firstPart + "SW"+ secondpart;
                                break;
                            case GameType.JJ1:
                                gameIdStr = firstPart + "JJ"+secondpart;
                                break;
                            case GameType.SC1:
                                gameIdStr = firstPart + "SC"+secondpart;
                                break;
                            case GameType.FC1:
                                gameIdStr = firstPart + "FC" + secondpart;
                                break;
                            case GameType.RT1:
                                gameIdStr = firstPart + "RT" + secondpart;
                                break;
                            case GameType.TFC1:
                                gameIdStr = firstPart + "TFC" + secondpart;
                                break;
                            case GameType.TWC1:
                                gameIdStr = firstPart + "TWC" + secondpart;
                                break;
                            case GameType.JM1:
                                gameIdStr = firstPart + "JM" + secondpart;
                                break;

                        }

                        // This ticket id, cast to int, goes into the history entry; the ticketID
                        // field is set from the outer response further down.
                        var ticketId = (int)betData.GetLong("ticket_id");
                        // This local shadows the field of the same name, so the field nextSpin is
                        // not changed by a bet_saved response.
                        var nextSpin = betData.GetText("next_spin");
                        var validityTime = betData.GetText("ticket_time");
                        var totalBet = 0;
                        var seat = (SFSArray)betData.GetSFSArray("seats");
                        var size = 0;
                        var singleBet = new List<GameUtil.Bets>();
                        var doubleBet = new List<GameUtil.Bets>();
                        var tripleBet = new List<GameUtil.Bets>();
                        var specialGroups = new List<GameUtil.GroupBets>();
                        // At most the first 100 seats are read, e.g. a ticket with 130 seats
                        // records 100 and counts only their chips in totalBet.
                        var limit = seat.Size() > 100 ? 100 : seat.Size();
                        for (var i = 0; i < limit; ++i)
                        {
                            var seatNo = seat.GetSFSObject(i).GetText("seat");
                            // Chips are truncated to int before being added to the total, e.g. 2.5
                            // counts as 2.
                            var chip = (int)seat.GetSFSObject(i).GetFloat("chips");
                            var groupNo = seat.GetSFSObject(i).GetText("groupId");
                            totalBet = totalBet + chip;
                            // These game types keep bets as group entries with their group id.
                            // Every other type sorts bets by the length of the seat string: "7" is
                            // single, "45" double, "123" triple. A seat of any other length goes
                            // into none of the lists.
                            switch (UIManager.Instance.gameType)
                            {
                                case GameType.JJ1:
                                case GameType.RT1:
                                case GameType.RT2:
                                case GameType.RT3:
                                case GameType.RT4:
                                case GameType.RT5:
                                case GameType.FC1:
                                case GameType.SC1:
                                case GameType.RT6:
                                case GameType.ABC1:
                                case GameType.RT7:
                                case GameType.TFC1:
                                case GameType.ABC_C1:
                                case GameType.TWC1:
                                    var groupBet = new GameUtil.GroupBets(groupNo, seatNo, chip, 0.0f);
                                    specialGroups.Add(groupBet);
                                    break;
                                default:
                                    var betData2 = new GameUtil.Bets(seatNo, chip, 0.0f);
                                    switch (seatNo.Length)
                                    {
                                        case 1:
                                            singleBet.Add(betData2);
                                            break;
                                        case 2:
                                            doubleBet.Add(betData2);
                                            break;
                                        case 3:
                                            tripleBet.Add(betData2);
                                            break;
                                    }
                                    break;
                            }
                        }

                        // The history entry starts with a zero win and unclaimed flags; the other
                        // values come from the parsed ticket.
                        var history = new GameUtil.GameHistory(gameIdStr, totalBet, 0.0f, false, ticketId, singleBet, doubleBet, tripleBet,
                            string.Empty, 0, nextSpin, validityTime, false, 0.0f,specialGroups,true,0.0f,0.0f);
                        ticketID = dt.GetLong("ticket_id").ToString();
                        playerBalance = (int)dt.GetFloat("balance");
                        Debug.Log(ticketID + " bet saved");
                        nextSpinHis = dt.GetText("next_spin");

                        UIManager.Instance.UpdateBetSavedResponse(history, playerBalance, ticketID, nextSpinHis);
                    }
                    else if (cmd == "claim_ticket")
                    {
                        // The id is stored even when it is 0, but the balance is only taken from
                        // the response for a non-zero id.
                        ticketID = dt.GetLong("ticket_id").ToString();
                        if (dt.GetLong("ticket_id").ToString() != "0")
                        {
                            playerBalance = (int)dt.GetFloat("balance");
                        }

                        UIManager.Instance.UpdateClaimTicketResponse(ticketID, playerBalance);
                    }
                    else if (cmd == "double")
                    {
                        var seats = dt.GetSFSArray("seats");
                        // This branch reads the balance as an int rather than a truncated float,
                        // so the server must send it with that type.
                        playerBalance = dt.GetInt("balance");
                        var inPlay = dt.GetInt("inplay");
                        UIManager.Instance.UpdateDoubleResponse(playerBalance, inPlay, seats);
                    }
                    else if (cmd == "clear")
                    {
                        playerBalance = dt.GetInt("balance");
                        var inPlay = dt.GetInt("inplay");
                        UIManager.Instance.UpdateClearResponse(playerBalance, inPlay);
                    }
                    else if (cmd == "stop")
                    {
                        // Stop tears down the running game: UI cleared and stopped, coroutines and
                        // pending SmartFox invokes cancelled, and the listener removed. After
                        // that, no further responses are handled until AddListener is called
                        // again.
                        Debug.Log("Game Stopped");
                        UIManager.Instance.ClearGame();
                        UIManager.Instance.StopGame();
                        StopAllCoroutines();
                        SFSConnect.Instance.CancelInvoke();
                        RemoveListener();
                        UIManager.Instance.ChangeState(LobbyState.STOPPED);
                    }
                    else if (cmd == "bonus")
                    {
                    }
                    else if (cmd == "bet_not_saved")
                    {
                        playerBalance = (int)dt.GetFloat("balance");
                        UIManager.Instance.UpdateBetNotSavedResponse(playerBalance);
                    }
                    else if (cmd == "reset")
                    {
                        // A reset replaces the bet limits, timer and ids for the new spin. spinID
                        // and nextSpin are the shared fields, so later readers see the new values.
                        var rules = dt.GetText("rules");
                        var singleBetLimit = dt.GetFloat("single_bet_limit");
                        var doubleBetLimit = dt.GetFloat("double_bet_limit");
                        var tripleBetLimit = dt.GetFloat("triple_bet_limit");
                        var spinNumber = dt.GetInt("spin_no").ToString();
                        var sec = dt.GetInt("sec");
                        var resetSpinID = dt.GetLong("game_id").ToString();
                        spinID = dt.GetLong("game_id").ToString();
                        nextSpin = dt.GetText("next_spin");
                        var luckyNumber = dt.GetText("lucky_no");
                        var data = new GameUtil.ResetData(spinNumber, sec, resetSpinID, nextSpin, luckyNumber);
                        UIManager.Instance.UpdateResetResponse(data);
                    }
                    else if (cmd == "history")
                    {
                    }
                    else if (cmd == "max")
                    {
                    }
                    else if (cmd == "auto_claim")
                    {
                        // The logged UIManager flag is read before UpdateAutoClaimResponse runs,
                        // so it shows the value from before this response.
                        var autoClaim = dt.GetBool("auto_claim");
                        Debug.Log("res AutoClaim: " + UIManager.Instance.autoClaim);
                        UIManager.Instance.UpdateAutoClaimResponse(autoClaim);
                        Debug.Log(dt.GetBool("auto_claim") + " auto claim");
                    }
                    else if (cmd == "claim_today_tickets")
                    {
                        playerBalance = (int)dt.GetFloat("balance");
                        UIManager.Instance.UpdateClaimTodayTicketResponse(playerBalance);
                    }
                    else if (cmd == "not_claimed")
                    {
                        // The raw response object goes to the UI, which reads the keys itself.
                        UIManager.Instance.UpdateNotClaimedResponse(cmd, (SFSObject)dt);
                    }
                    else if (cmd == "delete")
                    {
                        // Same rule as claim_ticket: the balance changes only when the returned
                        // ticket id is non-zero.
                        var delete = dt.GetLong("ticket_id").ToString();
                        if (dt.GetLong("ticket_id").ToString() != "0")
                        {
                            playerBalance = (int)dt.GetFloat("balance");
                        }

                        UIManager.Instance.UpdateDeleteResponse(delete, playerBalance);
                    }
                    else if (cmd == "reBet")
                    {
                        // Bet-changing commands (reBet, clrsb, betarr, clrmb, randomBet, bet) each
                        // return the new truncated balance and the in-play amount together with
                        // the affected seats or bets.
                        var seats = dt.GetSFSArray("seats");
                        playerBalance = (int)dt.GetFloat("balance");
                        int inPlay = dt.GetInt("inplay");
                        UIManager.Instance.UpdateRebetResponse(seats, playerBalance, inPlay);
                    }
                    else if (cmd == "clrsb")
                    {
                        playerBalance = (int)dt.GetFloat("balance");
                        var seat = dt.GetText("seatno");
                        var value = dt.GetInt("bet");
                        var inPlay = dt.GetInt("inplay");
                        UIManager.Instance.UpdateClrSbResponse(playerBalance, seat, value, inPlay);
                    }
                    else if (cmd == "betarr")
                    {
                        var bets = dt.GetSFSArray("bets");
                        var inPlay = dt.GetInt("inplay");
                        playerBalance = (int)dt.GetFloat("balance");
                        UIManager.Instance.UpdateBetArrResponse(bets, inPlay, playerBalance);
                    }
                    else if (cmd == "clrmb")
                    {
                        var bets = dt.GetSFSArray("bets");
                        playerBalance = (int)dt.GetFloat("balance");
                        var inPlay = dt.GetInt("inplay");
                        UIManager.Instance.UpdateClrMbResponse(bets, playerBalance, inPlay);
                    }
                    else if (cmd == "randomBet")
                    {
                        var bets = dt.GetSFSArray("bets");

                        playerBalance = (int)dt.GetFloat("balance");
                        var inPlay = dt.GetInt("inplay");
                        UIManager.Instance.UpdateRandomBetResponse(bets, playerBalance, inPlay);
                    }
                    else if (cmd == "paySlip")
                    {
                    }
                    else if (cmd == "bet")
                    {
                        playerBalance = (int)dt.GetFloat("balance");
                        var inPlay = dt.GetInt("inplay");
                        UIManager.Instance.UpdateBetResponse(playerBalance,inPlay); 
                    }
                    else if (cmd == "betting")
                    {
                        // Like double and clear, this branch reads the balance as an int, and it
                        // passes the whole response to the UI.
                        playerBalance = dt.GetInt("balance");
                        var inPlay = dt.GetInt("inplay");
                        UIManager.Instance.UpdateBettingResponse(dt, playerBalance, inPlay);
                    }
                    else if (cmd == "bet_error")
                    {
                        UIManager.Instance.UpdateBetErrorResponse();
                    }
                    else if (cmd == "stop_betting")
                    {
                        UIManager.Instance.UpdateStopBettingResponse();
                    }
                }
            }
            catch (Exception e)
            {
                // Only the message and stack trace are logged; the exception does not reach
                // SFSConnect's event dispatch.
                Debug.LogError("Exception handling response: " + e.Message + " >>> " + e.StackTrace);
            }
        }

        /// <summary>
        /// Maps server room names to game types. The names do not always match the types, e.g. room
        /// "RT1" opens GameType.RT3 and "RT5" opens RT1. A name not listed here switches nothing.
        /// </summary>
        void OnRoomJoined(string roomName)
        {
            switch (roomName)
            {
                case "TC1":
                    UIManager.Instance.SwitchGame(GameType.TC1, roomName);
                    break;
                case "STW1":
                    UIManager.Instance.SwitchGame(GameType.STW1, roomName);
                    break;
                case "TSTW2":
                    UIManager.Instance.SwitchGame(GameType.STW2, roomName);
                    break;
                case "JJ1":
                    UIManager.Instance.SwitchGame(GameType.JJ1, roomName);
                    break;
                case "AB1":
                    UIManager.Instance.SwitchGame(GameType.DC_AB1, roomName);
                    break;
                case "RT1":
                    UIManager.Instance.SwitchGame(GameType.RT3, roomName);
                    break;
                case "RT2":
                    UIManager.Instance.SwitchGame(GameType.RT5, roomName);
                    break;
                case "RT3":
                    UIManager.Instance.SwitchGame(GameType.RT4, roomName);
                    break;
                case "RT4":
                    UIManager.Instance.SwitchGame(GameType.RT2, roomName);
                    break;
                case "RT5":
                    UIManager.Instance.SwitchGame(GameType.RT1, roomName);
                    break;
                case "RT6":
                    UIManager.Instance.SwitchGame(GameType.RT6, roomName);
                    break;
                case "RT7":
                    UIManager.Instance.SwitchGame(GameType.RT7, roomName);
                    break;
                case "STW12":
                    UIManager.Instance.SwitchGame(GameType.LC12_1, roomName);
                    break;
                case "STW10":
                    UIManager.Instance.SwitchGame(GameType.LC10_1, roomName);
                    break;
                case "FC1":
                    UIManager.Instance.SwitchGame(GameType.FC1, roomName);
                    break;
                case "SC1":
                    UIManager.Instance.SwitchGame(GameType.SC1, roomName);
                    break;
                case "HR1":
                    UIManager.Instance.SwitchGame(GameType.HR1, roomName);
                    break;
                case "ABC1":
                    UIManager.Instance.SwitchGame(GameType.ABC1, roomName);
                    break;
                case "ABRC1":
                    UIManager.Instance.SwitchGame(GameType.ABC_C1, roomName);
                    break;
                case "STW12_2":
                    UIManager.Instance.SwitchGame(GameType.LC12_2, roomName);
                    break;
                case "TFC1":
                    UIManager.Instance.SwitchGame(GameType.TFC1, roomName);
                    break;
                case "TWC1":
                UIManager.Instance.SwitchGame(GameType.TWC1, roomName);
                break;
                case "JM1":
                    UIManager.Instance.SwitchGame(GameType.JM1, roomName);
                    break;
            }
        }

        /// <summary>
        /// The room list is a comma-separated string. Splitting "TC1,JJ1" gives two entries, and an
        /// empty string gives one empty entry.
        /// </summary>
        void OnLobbyDataRecieved(string username, string balance, string rooms, DeviceConfig dConfig)
        {
            string[] spltRooms = rooms.Split(',');

            assginedGames.Clear();

            foreach (string rm in spltRooms)
            {
                assginedGames.Add(rm);
            }

            userName = username;
            UIManager.Instance.UpdateUserName(username.ToUpper());
            // An empty balance becomes 0; otherwise it is parsed as a float and truncated, e.g.
            // "250.9" becomes 250.
            playerBalance = balance != string.Empty ? (int)float.Parse(balance) : 0;
            UIManager.Instance.UpdateBalance(playerBalance);
            // The lobby state is set before the device configuration is applied.
            UIManager.Instance.ChangeState(LobbyState.LOBBY);
            UIManager.Instance.UpdateSelectedDeviceType(dConfig);
        }

        /// <summary>
        /// A completed UDP setup unloads any game instance still loaded before telling the lobby
        /// panel it has joined.
        /// </summary>
        void OnUDPInitSuccess()
        {
            UIManager.Instance.UnloadGameInstance();
            UIManager.Instance.lobbyPanel.OnLobbyJoined();
        }

        void OnUDPInitFailure(string message)
        {
            UIManager.Instance.ShowPopup(PopupManager.PopupType.MESSAGE, message);
        }

        /// <summary>
        /// Handled only while the UI game timer is running and lagProcessed is false. A lag over 5
        /// seconds, e.g. 5400 ms, stops the game and shows the network error state. A smaller lag,
        /// e.g. 2300 ms, is rounded up to 3 and passed to the game timer.
        /// </summary>
        public void OnPingPong(int lagValue)
        {
            if (UIManager.Instance.gameTimeR > 0)
            {
                if (!lagProcessed)
                {
                    lagInSecs = lagValue / 1000f;

                    if (lagInSecs > 5)
                    {
                        StopAllCoroutines();
                        UIManager.Instance.ClearGame();
                        UIManager.Instance.StopGame();
                        SFSConnect.Instance.CancelInvoke();
                        UIManager.Instance.ChangeState(LobbyState.NETWORK_ERROR);
                        Debug.Log("Lag greater than 5 secs");
                    }
                    else
                    {
                        UIManager.Instance.UpdateGameTimer(Mathf.CeilToInt(lagInSecs), true);
                    }

                    lagProcessed = true;
                }
            }
        }

        void OnGUI()
        {
        }

        /// <summary>
        /// Either result hides the retry panel. Success also warns about a slow connection when
        /// SFSConnect reports one, then enables login; failure shows the network error panel.
        /// </summary>
        void OnConnection(bool connected)
        {
            if (connected)
            {
                UIManager.Instance.EnablePanel(PanelType.RetryConnection, false);
                if (SFSConnect.Instance.IsSlowInternetConnectivity)
                {
                    UIManager.Instance.ShowPopup(PopupManager.PopupType.ALERT, Constants.SLOW_CONNECTION);
                }
                UIManager.Instance.EnableLoginUI(true);
            }
            else
            {
                UIManager.Instance.EnablePanel(PanelType.RetryConnection, false);
                UIManager.Instance.EnablePanel(PanelType.NetworkError, true);
            }
        }

        /// <summary>
        /// Same teardown as the stop command, in a slightly different order, ending in the login
        /// state.
        /// </summary>
        void OnLogout()
        {

            UIManager.Instance.StopGame();
            UIManager.Instance.ClearGame();
            StopAllCoroutines();
            RemoveListener();
            SFSConnect.Instance.CancelInvoke();
            UIManager.Instance.ChangeState(LobbyState.LOGIN);
        }

        void OnUserLeaveRoom()
        {

            // Coroutines are stopped on the GameController found on the object named "Main
            // Camera", which GameObject.Find looks up by name. If no such object exists, this call
            // throws before any teardown runs.
            GameController obj = GameObject.Find("Main Camera").GetComponent<GameController>();
            UIManager.Instance.ClearGame();
            UIManager.Instance.StopGame();
            obj.StopAllCoroutines();
            RemoveListener();
            SFSConnect.Instance.CancelInvoke();
            // After the teardown the front panel is shown and the game scene unloaded, returning
            // to the lobby.
            UIManager.Instance.frontPanel.SetActive(true);
            UIManager.Instance.ChangeState(LobbyState.LOBBY);
            UIManager.Instance.UnloadGameScene();
        }

        void OnConnectionLost(string message)
        {

            // Same lookup and teardown as leaving a room, but it ends in the reconnecting state
            // and keeps the game scene loaded.
            GameController obj = GameObject.Find("Main Camera").GetComponent<GameController>();
            UIManager.Instance.ClearGame();
            UIManager.Instance.StopGame();
            obj.StopAllCoroutines();
            RemoveListener();
            SFSConnect.Instance.CancelInvoke();
            UIManager.Instance.ChangeState(LobbyState.RECONNECTING);
        }

        /// <summary>
        /// Removes the response listener, then calls SFSConnect's quit handler directly to close
        /// the connection.
        /// </summary>
        public void Disconnect()
        {

            Debug.Log("player ------------ Disconnect");
            RemoveListener();
            SFSConnect.Instance.OnApplicationQuit();
        }

        #endregion response receiver

        #region Custom Connection

        /// <summary>
        /// The payload always carries cmd "spawnMe"; the extension name depends on the device type.
        /// Printer devices use their own request name, and any other device type sends nothing.
        /// </summary>
        public void SendSpawnRequest()
        {
            SFSObject data = new SFSObject();
            data.PutUtfString("cmd", "spawnMe");

            switch(UIManager.Instance.deviceType)
            {
                case GameUtil.GameDeviceType.PRINT:
                    SFSConnect.Instance.SendExtensionRequest("PRINTER_SPAWN_ME", data);
                    break;
                case GameUtil.GameDeviceType.NORMAL:
                    SFSConnect.Instance.SendExtensionRequest("spawnMe", data);
                    break;

            }

        }

        #endregion Custom Connection
    }
}
