/*
 * Builds a retailer sale report and drives the roulette wheel, ball and result-history widgets of
 * this game. Report_RT requests the player's game records for a date range (the current day by
 * default, or the dates of two calendars), turns each JSON record into a GameSummaryC with its
 * bets grouped and sorted by seat, and PopulateGameHistory sums that list into bet, win, claim,
 * commission and net totals shown in Text fields. PrintReport formats those same stored totals as
 * plain text, so it reflects whichever load finished last. SpinWheelRoulette_RT and Wheel_RT
 * animate a wheel and settle a ball on the slot for a given result, and Wheel_RT then plays a win
 * or no-win sound through GameR. ScoreCard_RT colours a row of past results, and Windialog_RT
 * shows a win amount.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Aptitude;
using SFSLitJson;
using UnityEngine;
using UnityEngine.UI;

namespace EuropeanRoulette
{

    public class Report_RT : MonoBehaviour
    {
        [Header("Calenders")]
        public CalendarController gameHistory0;

        public CalendarController gameHistory1;

        [Space]
        public Button reportViewBtn;

        private string data;

        /// <summary>
        /// Cleared and rebuilt by loadData after each successful response; loadDataGH appends to it
        /// without clearing.
        /// </summary>
        public List<GameSummaryC> gameSummary = new List<GameSummaryC>();

        /// <summary>
        /// The running totals below are reset and recomputed only by PopulateGameHistory, and
        /// PrintReport reads them back.
        /// </summary>
        private double playTotal;

        private double wonTotal;

        private double endPTotal;

        private double totalClaim;

        private double totalUnclaim;

        public Text date;

        public Text userName;

        public Text bet;

        public Text win;

        public Text endPoint;

        public Text commi;

        public Text claim;

        public Text unclaim;

        public Text ntp;

        public Text ntpPer;

        /// <summary>
        /// Set from the calendars' dateM strings by PrintReport, not by the date pickers
        /// themselves.
        /// </summary>
        public string dateF;

        public string dateT;

        private double commiTotal;

        private double totalNtp;

        private double totalNtpPer;

        /// <summary>
        /// Holds the text built by PrintReport; nothing else in this class reads it.
        /// </summary>
        private string reportData;

        /// <summary>
        /// Starts a report for the current day: clears old results, locks both report buttons and
        /// fetches the records in a coroutine.
        /// </summary>
        public void OnReportPressed()
        {
            gameHistory0.Reset();
            gameHistory1.Reset();
            // Both buttons stay disabled until loadData re-enables them, which keeps a second
            // request from starting while one is in flight.
            reportViewBtn.interactable = false;
            gameObject.SetActive(true);
            gameSummary.Clear();
            GetComponentInParent<InfoPanel_RT>().reportBtn.interactable = false;
            string baseURL = GameController.baseURL;
            DateTime dateTime = new DateTime(1970, 1, 1);
            // Local midnight of today minus 1970-01-01 gives whole milliseconds; for example,
            // midnight two days after that epoch is 172800000, which the "####" format prints as
            // "172800000" with no decimals.
            DateTime eDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
            TimeSpan timeSpan = eDate - dateTime;
            string sDate = timeSpan.TotalMilliseconds.ToString("####");
            // Start and end are the same value, so the request names one moment, today's midnight,
            // as both bounds.
            string eDate2 = timeSpan.TotalMilliseconds.ToString("####");
            string urls = baseURL + "playerGames?username=" + GameController.Instance.userName + "&fromDate=" + sDate + "&toDate=" + eDate2;
            WWW url = new WWW(urls);
            StartCoroutine(loadData(url));
        }

        /// <summary>
        /// Returns the downloaded text, or the marker "not loaded" if the request has not finished;
        /// both callers wait for isDone first, so they get the text.
        /// </summary>
        private string jsonDataParse(WWW url)
        {
                if (url.isDone)
                {
                    return url.text;
                }

            return "not loaded";
        }

        /// <summary>
        /// Waits for the request, parses the JSON and fills gameSummary, then shows the totals
        /// through PopulateGameHistory.
        /// </summary>
        private IEnumerator loadData(WWW url)
        {
            while (!url.isDone)
            {
                // Yields one frame per check, so the wait does not block the game.
                yield return null;
            }

            data = jsonDataParse(url);
            Debug.Log(url.url);
            JsonData data1 = null;
            try
            {
                // Parses only when the request reported no error; a parse exception is logged and
                // leaves data1 null, which then counts as a failure.
                if (string.IsNullOrEmpty(url.error))
                {
                    data1 = JsonMapper.ToObject(data);
                }
            }
            catch (Exception e)
            {
                Debug.Log(e);
            }

            if (data1 == null)
            {
                // On failure both buttons are re-enabled and gameSummary keeps whatever it held
                // before.
                reportViewBtn.interactable = true;
                GetComponentInParent<InfoPanel_RT>().reportBtn.interactable = true;
                yield break;
            }
            string gameID = string.Empty;
            gameSummary.Clear();

            // The response is read as an array of lists: element 0 holds full ticket records,
            // element 1 holds shorter records, and any further element adds nothing but still
            // triggers a repaint.
            for (int i = 0; i < data1.Count; i++)
            {
                int playedChips;
                int winChips;
                int gameID2;
                int pSV;
                string result;
                string gameName;
                string deviceType;
                double comm;
                int ticketId;
                bool claimed;
                string drawTime;
                string ticketTime;
                bool canceled;
                if (i == 0)
                {
                    for (int i2 = 0; i2 < data1[i].Count; i2++)
                    {
                        playedChips = (int)data1[i][i2]["playedChips"];
                        winChips = (int)data1[i][i2]["winChips"];
                        gameID2 = (int)data1[i][i2]["gameId"];
                        pSV = (int)data1[i][i2]["bonusSpinVal"];
                        result = (string)data1[i][i2]["luckyNo"];
                        gameName = (string)data1[i][i2]["gameName"];
                        deviceType = (string)data1[i][i2]["deviceType"];
                        gameID = gameID2.ToString();
                        comm = (double)data1[i][i2]["stokezPoints"];
                        string agentName = (string)data1[i][i2]["agent"];
                        // The game name picks a two-letter tag inserted in the middle of the
                        // numeric ID; unknown names leave the plain number.
                        if (gameName != null)
                        {
                            switch (gameName)
                            {
                                case "Play Jeeto":
                                case "Khelo Jeeto":
                                case "Play Smart":
                                    {
                                        // The first half is the shorter one on odd lengths: ID
                                        // 12345 gives half 2, so "12" + "TC" + "345" = "12TC345";
                                        // ID 123456 gives "123TC456".
                                        int half = gameID.Length / 2;
                                        string val = gameID.Substring(0, half);
                                        string val2 = gameID.Substring(half, gameID.Length - half);
                                        gameID = val + "TC" + val2;
                                        break;
                                    }
                                case "Double Chance":
                                    {
                                        int half = gameID.Length / 2;
                                        string val = gameID.Substring(0, half);
                                        string val2 = gameID.Substring(half, gameID.Length - half);
                                        gameID = val + "DC" + val2;
                                        break;
                                    }
                                case "Spin2win":
                                    {
                                        int half = gameID.Length / 2;
                                        string val = gameID.Substring(0, half);
                                        string val2 = gameID.Substring(half, gameID.Length - half);
                                        gameID = val + "SW" + val2;
                                        break;
                                    }
                                case "Lucky Win":
                                    {
                                        int half = gameID.Length / 2;
                                        string val = gameID.Substring(0, half);
                                        string val2 = gameID.Substring(half, gameID.Length - half);
                                        gameID = val + "LW" + val2;
                                        break;
                                    }
                            }
                        }

                        ticketId = (int)data1[i][i2]["ticketId"];
                        claimed = (bool)data1[i][i2]["claimed"];
                        drawTime = (string)data1[i][i2]["spinTime"];
                        ticketTime = (string)data1[i][i2]["ticketTime"];
                        canceled = (bool)data1[i][i2]["cancelled"];
                        // Bets are split by the length of their seat number: one, two or three
                        // characters go to gameBets0, gameBets1 or gameBets2.
                        List<GameUtil.Bets> gameBets0 = new List<GameUtil.Bets>();
                        List<GameUtil.Bets> gameBets1 = new List<GameUtil.Bets>();
                        List<GameUtil.Bets> gameBets2 = new List<GameUtil.Bets>();
                        string seatnumber3;
                        int chips;
                        double prize;
                        for (int i4 = 0; i4 < data1[i][i2]["bets"].Count; i4++)
                        {
                            seatnumber3 = (string)data1[i][i2]["bets"][i4]["seatNo"];
                            chips = (int)data1[i][i2]["bets"][i4]["chips"];
                            prize = (double)data1[i][i2]["bets"][i4]["prize"];
                            GameUtil.Bets bets = new GameUtil.Bets(seatnumber3, chips, prize);
                            // A seat number of any other length is read but added to no list, so
                            // it is left out of the summary.
                            switch (seatnumber3.Length)
                            {
                                case 1:
                                    gameBets0.Add(bets);
                                    break;
                                case 2:
                                    gameBets1.Add(bets);
                                    break;
                                case 3:
                                    gameBets2.Add(bets);
                                    break;
                            }
                        }

                        // Sort reorders each list in place by numeric seat number.
                        Sort(gameBets0);
                        Sort(gameBets1);
                        Sort(gameBets2);
                        GameSummaryC item = new GameSummaryC(gameName, deviceType, gameID, playedChips, winChips, claimed, ticketId, gameBets0, gameBets1, gameBets2, result, pSV, drawTime, ticketTime, canceled, comm);
                        gameSummary.Add(item);
                    }
                }
                else if (i == 1)
                {
                    // These shorter records carry no ticket details, so fixed placeholder values
                    // fill the rest of each summary.
                    for (int i3 = 0; i3 < data1[i].Count; i3++)
                    {
                        playedChips = (int)data1[i][i3]["playedChips"];
                        winChips = (int)data1[i][i3]["winChips"];
                        gameID2 = (int)data1[i][i3]["gameId"];
                        pSV = (int)data1[i][i3]["bonusSpinVal"];
                        result = (string)data1[i][i3]["luckyNo"];
                        gameName = (string)data1[i][i3]["gameName"];
                        deviceType = (string)data1[i][i3]["deviceType"];
                        gameID = gameID2.ToString();
                        comm = (double)data1[i][i3]["stokezPoints"];
                        if (gameName != null)
                        {
                            switch (gameName)
                            {
                                case "Play Jeeto":
                                case "Khelo Jeeto":
                                case "Play Smart":
                                    {
                                        int half = gameID.Length / 2;
                                        string val = gameID.Substring(0, half);
                                        string val2 = gameID.Substring(half, gameID.Length - half);
                                        gameID = val + "TC" + val2;
                                        break;
                                    }
                                case "Double Chance":
                                    {
                                        int half = gameID.Length / 2;
                                        string val = gameID.Substring(0, half);
                                        string val2 = gameID.Substring(half, gameID.Length - half);
                                        gameID = val + "DC" + val2;
                                        break;
                                    }
                                case "Spin2win":
                                    {
                                        int half = gameID.Length / 2;
                                        string val = gameID.Substring(0, half);
                                        string val2 = gameID.Substring(half, gameID.Length - half);
                                        gameID = val + "SW" + val2;
                                        break;
                                    }
                                case "Lucky Win":
                                    {
                                        int half = gameID.Length / 2;
                                        string val = gameID.Substring(0, half);
                                        string val2 = gameID.Substring(half, gameID.Length - half);
                                        gameID = val + "LW" + val2;
                                        break;
                                    }
                            }
                        }

                        ticketId = 1;
                        // Marked as claimed, so PopulateGameHistory counts their winChips in the
                        // claimed total rather than the unclaimed one.
                        claimed = true;
                        drawTime = "spinTime";
                        ticketTime = "ticketTime";
                        canceled = false;
                        // Empty bet lists stand in for the bets, which these records do not
                        // supply.
                        List<GameUtil.Bets> gameBets3 = new List<GameUtil.Bets>();
                        List<GameUtil.Bets> gameBets4 = new List<GameUtil.Bets>();
                        List<GameUtil.Bets> gameBets5 = new List<GameUtil.Bets>();
                        Sort(gameBets3);
                        Sort(gameBets4);
                        Sort(gameBets5);
                        GameSummaryC item2 = new GameSummaryC(gameName, deviceType, gameID, playedChips, winChips, claimed, ticketId, gameBets3, gameBets4, gameBets5, result, pSV, drawTime, ticketTime, canceled, comm);
                        gameSummary.Add(item2);
                    }
                }

                // Runs after each top-level element and recomputes from the whole list, so the
                // last run shows everything; it also re-enables the parent report button, so with
                // an empty response array that button stays disabled.
                PopulateGameHistory(gameSummary);
            }

            reportViewBtn.interactable = true;
        }

        /// <summary>
        /// Maps 0 to 3 to the room codes loadDataGH queries; any other index gives an empty string.
        /// </summary>
        private string GameRoomName(int index)
        {
            string result = string.Empty;
            switch (index)
            {
                case 0:
                    result = "TC1";
                    break;
                case 1:
                    result = "DC1";
                    break;
                case 2:
                    result = "STW1";
                    break;
                case 3:
                    result = "JJ1";
                    break;
            }

            return result;
        }

        /// <summary>
        /// Fetches records from four rooms one after another, each request waiting for the previous
        /// one, and appends them to gameSummary before showing totals.
        /// </summary>
        private IEnumerator loadDataGH()
        {
            for (int i = 0; i < 4; i++)
            {
                string urls = GameController.baseURL + "index?username=" + GameController.Instance.userName + "&gameName=" + GameRoomName(i);
                Debug.Log(urls);
                WWW url = new WWW(urls);
                while (!url.isDone)
                {
                    yield return null;
                }

                data = jsonDataParse(url);
                // Parsed without a try block, so a bad response throws here and ends the coroutine
                // before the buttons are re-enabled.
                JsonData data1 = JsonMapper.ToObject(data);
                Debug.Log("count : " + data1.Count);
                for (int j = 0; j < data1.Count; j++)
                {
                    int playedChips = (int)data1[j]["playedChips"];
                    int winChips = (int)data1[j]["winChips"];
                    int gameID = (int)data1[j]["gameId"];
                    string result2 = (string)data1[j]["luckyNo"];
                    List<GameUtil.Bets> garray = new List<GameUtil.Bets>();
                    List<GameUtil.Bets> garray2 = new List<GameUtil.Bets>();
                    List<GameUtil.Bets> garray3 = new List<GameUtil.Bets>();
                    string gameID2 = gameID.ToString();
                    int half = gameID2.Length / 2;
                    string val = gameID2.Substring(0, half);
                    string val2 = gameID2.Substring(half, gameID2.Length - half);
                    // Same mid-ID insertion as in loadData, with the tag "RT": ID 4567 becomes
                    // "45RT67".
                    gameID2 = val + "RT" + val2;
                    // Claimed is false and commission 0.0, so these entries add their winChips to
                    // the unclaimed total and nothing to commission.
                    GameSummaryC item = new GameSummaryC("gameName", "deviceType", gameID2, playedChips, winChips, false, 0, garray, garray2, garray3, "LN", 1, "drawTime", "ticketTime", false, 0.0);
                    gameSummary.Add(item);
                }
            }

            PopulateGameHistory(gameSummary);
            reportViewBtn.interactable = true;
        }

        /// <summary>
        /// Sums the non-cancelled entries and writes the totals to the report text fields. Example:
        /// bets 1000, wins 300 claimed and 100 unclaimed, commission 50 give win 400, end point
        /// 700, net 650 and net percent 65.00.
        /// </summary>
        private void PopulateGameHistory(List<GameSummaryC> gameHistoryList)
        {
            playTotal = 0.0;
            wonTotal = 0.0;
            endPTotal = 0.0;
            commiTotal = 0.0;
            totalClaim = 0.0;
            totalUnclaim = 0.0;
            totalNtp = 0.0;
            totalNtpPer = 0.0;
            GameController instance = GameController.Instance;
            foreach (GameSummaryC gameHistory in gameHistoryList)
            {
                // A cancelled entry is skipped entirely: its bet, win and commission count in no
                // total.
                if (!gameHistory.cancelled)
                {
                    playTotal += gameHistory.playedChips;
                    wonTotal += gameHistory.winChips;
                    commiTotal += gameHistory.stockzPoint;
                    if (gameHistory.claimed)
                    {
                        totalClaim += gameHistory.winChips;
                    }
                    else
                    {
                        totalUnclaim += gameHistory.winChips;
                    }
                }
            }

            // Only claimed wins are subtracted; unclaimed wins are shown but do not lower the end
            // point.
            endPTotal = playTotal - totalClaim;
            totalNtp = endPTotal - commiTotal;
            // With no bets the percentage is set to 0 instead of dividing by zero.
            totalNtpPer = playTotal != 0.0 ? totalNtp * 100.0 / playTotal : 0.0;
            userName.text = instance.userName;
            // "F" writes fixed-point text with the current culture's default number of decimals.
            bet.text = playTotal.ToString("F");
            win.text = wonTotal.ToString("F");
            endPoint.text = endPTotal.ToString("F");
            commi.text = commiTotal.ToString("F");
            claim.text = totalClaim.ToString("F");
            unclaim.text = totalUnclaim.ToString("F");
            ntp.text = totalNtp.ToString("F");
            ntpPer.text = totalNtpPer.ToString("F");
            GetComponentInParent<InfoPanel_RT>().reportBtn.interactable = true;
        }

        /// <summary>
        /// Loads the report for the range chosen on the two calendars, using the same loadData path
        /// as OnReportPressed.
        /// </summary>
        public void OnViewReultPresed()
        {
            reportViewBtn.interactable = false;
            string baseURL = GameController.baseURL;
            // Hides the first child of each calendar before the request is sent.
            gameHistory0.transform.GetChild(0).gameObject.SetActive(false);
            gameHistory1.transform.GetChild(0).gameObject.SetActive(false);
            string fDate = gameHistory0.date;
            string eDate = gameHistory1.date;
            // The calendar date strings go into the query unchanged, unlike the millisecond values
            // built in OnReportPressed.
            string urls = baseURL + "playerGames?username=" + GameController.Instance.userName + "&fromDate=" + fDate + "&toDate=" + eDate;
            WWW url = new WWW(urls);
            StartCoroutine(loadData(url));
        }

        /// <summary>
        /// Builds the sale report text from the stored totals and the calendars' dateM strings into
        /// reportData; it does not recompute anything, so call it after a load has shown totals.
        /// </summary>
        public void PrintReport()
        {
            dateF = gameHistory0.dateM;
            dateT = gameHistory1.dateM;
            // Numbers are appended with default ToString, so they are not rounded to the "F"
            // format used on screen.
            reportData = "      RETAILER SALE REPORT\nRetailer Name : " + GameController.Instance.userName + "\nFrom Date : " + dateF + "\nTo Date : " + dateT + "\nSale Point : " + playTotal + "\nWin Point : " + wonTotal + "\nClaim Point : " + totalClaim + "\nCommi Point : " + commiTotal + "\nNTP Point : " + totalNtp + "\n";
        }

        /// <summary>
        /// Bubble sort by numeric seat number, in place; the returned list is the same object.
        /// Example: "3","1","2" becomes "1","3","2" and then "1","2","3" in the first pass.
        /// </summary>
        public List<GameUtil.Bets> Sort(List<GameUtil.Bets> bets)
        {
            for (int j = 1; j <= bets.Count; j++)
            {
                for (int i = 0; i < bets.Count - j; i++)
                {
                    // Seat numbers that do not parse compare as 0 and move to the front.
                    if (ParseStrin(bets[i].seatNo) > ParseStrin(bets[i + 1].seatNo))
                    {
                        GameUtil.Bets value = bets[i];
                        bets[i] = bets[i + 1];
                        bets[i + 1] = value;
                    }
                }
            }

            return bets;
        }

        /// <summary>
        /// Returns 0 for text int.TryParse rejects.
        /// </summary>
        private int ParseStrin(string data)
        {
            int.TryParse(data, out int num);
            return num;
        }
    }
    public class ScoreCard_RT : MonoBehaviour
    {
        public Text[] gamePlayHis;

        /// <summary>
        /// Looks up the parent GameR on every access.
        /// </summary>
        private GameR gameS => GetComponentInParent<GameR>();

        /// <summary>
        /// Shows one past result in slot index, coloured by which list of GameR button IDs contains
        /// it.
        /// </summary>
        public void UpdateGamePlayHistory(int index, string data, int bonus, string time)
        {
            // Result 37 is shown as "00".
            if (data == "37")
            {
                data = "00";
            }

            for (int i = 0; i < gameS.blackButtonID.Length; i++)
            {
                if (data == gameS.blackButtonID[i])
                {
                    gamePlayHis[index].color = Color.yellow;
                    gamePlayHis[index].alignment = TextAnchor.MiddleLeft;
                }
            }

            // Checked after the black list, so an ID in both lists ends up red and right-aligned.
            for (int j = 0; j < gameS.redButtonID.Length; j++)
            {
                if (data == gameS.redButtonID[j])
                {
                    gamePlayHis[index].color = Color.red;
                    gamePlayHis[index].alignment = TextAnchor.MiddleRight;
                }
            }

            // Checked last, so 0 and 00 are green and centred whatever the lists contain.
            if (data == "0" || data == "00")
            {
                gamePlayHis[index].color = Color.green;
                gamePlayHis[index].alignment = TextAnchor.MiddleCenter;
            }

            // The text is written only when index is below the array length.
            if (index < gamePlayHis.Length)
            {
                gamePlayHis[index].text = data;
            }
        }

        /// <summary>
        /// Clears the text of every slot but leaves colour and alignment as they were.
        /// </summary>
        internal void Reset()
        {
            Text[] array = gamePlayHis;
            foreach (Text val in array)
            {
                val.text = string.Empty;
            }
        }
    }
    public class SpinWheelRoulette_RT : MonoBehaviour
    {
        public List<int> prize;

        public List<AnimationCurve> animationCurves;

        private float anglePerItem;

        public int randomTime;

        private int itemNumber;

        public int[] gameItemNumber;

        public int temp;

        private float maxAngle;
        public float swNum;

        /// <summary>
        /// Result values in wheel order; an index here is the index of the matching placeHolders
        /// slot, with "37" at index 0.
        /// </summary>
        private string[] numbers = new string[38]
        {
            "37","27", "10", "25", "29", "12", "8", "19", "31", "18", "6", "21", "33", "16", "4", "23", "35", "14",
            "2", "0", "28", "9", "26", "30", "11", "7", "20", "32", "17", "5", "22", "34", "15", "3", "24", "36", "13",
            "1"
        };

        public Transform[] placeHolders;

        public Transform ball;

        public Transform[] ballmovePath;

        public bool drawGiz;

        public bool plus = true;

        private void Start()
        {
            ball.gameObject.SetActive(value: false);
            // Integer division happens before the result becomes float: 38 prizes give 9, not
            // about 9.47.
            anglePerItem = 360 / prize.Count;
        }

        /// <summary>
        /// Sends the ball round ballmovePath five times, drops it into the slot for number and
        /// spins the wheel to an angle set by gameItemNumber[temp].
        /// </summary>
        public void startRotation(string number, int wheelIndex)
        {
            try
            {
                // For "37" nothing moves at all.
                if (number != "37")
                {
                    List<Vector3> list = new List<Vector3>();
                    ball.SetParent(transform.parent);
                    ball.SetSiblingIndex(1);
                    int winNumberIndex = 0;
                    // Compares as integers, so "07" would match "7"; a non-numeric number throws
                    // and is caught below.
                    for (int j = 0; j < numbers.Length; j++)
                    {
                        if (int.Parse(numbers[j]) == int.Parse(number))
                        {
                            winNumberIndex = j;
                        }
                    }

                    // The path runs the points backwards and then forwards, so the ball goes out
                    // along ballmovePath and back to where it started.
                    for (int num = ballmovePath.Length - 1; num > -1; num--)
                    {
                        list.Add(ballmovePath[num].localPosition);
                    }

                    for (int i = 0; i < ballmovePath.Length; i++)
                    {
                        list.Add(ballmovePath[i].localPosition);
                    }

                    Debug.Log(number + " " + list.Count + " " + base.gameObject.name);
                    Vector3[] array = list.ToArray();
                    LTBezierPath lTBezierPath = new LTBezierPath(array);
                    ball.gameObject.SetActive(value: true);
                    // Each pass takes 1 second and repeats 5 times; when done the ball is parented
                    // to the winning slot and slides to its centre over 1 second, then is snapped
                    // to zero.
                    LeanTween.moveLocal(ball.gameObject, lTBezierPath.pts, 1f).setOrientToPath(doOrient: false).setRepeat(5).setOnComplete((Action)delegate
                    {
                        Debug.Log("Ball Spin Done");
                        LeanTween.cancel(ball.gameObject);
                        ball.gameObject.SetActive(value: true);
                        ball.SetParent(placeHolders[winNumberIndex]);
                        LeanTween.moveLocal(ball.gameObject, new Vector3(0f, 0f, 0f), 1f).setOnComplete((Action)delegate
                        {
                            ball.localPosition = new Vector3(0f, 0f, 0f);
                        });
                    });
                    // The wheel's end angle comes from gameItemNumber[temp], not from number, so
                    // the caller must set temp to match.
                    itemNumber = gameItemNumber[temp];
                    if (plus)
                    {
                        // Example: randomTime 3, itemNumber 5 and 9 degrees per item give 3*360 +
                        // 45 = 1125; with plus false it is -1080 + 45 = -1035.
                        maxAngle = 360 * randomTime + (float)itemNumber * anglePerItem;
                    }
                    else
                    {
                        maxAngle = -360 * randomTime + (float)itemNumber * anglePerItem;
                    }

                    // The spin lasts swNum seconds per full turn in randomTime.
                    StartCoroutine(SpinTheWheel(swNum * (float)randomTime, maxAngle, number, wheelIndex));
                }
            }
            catch (Exception message)
            {
                Debug.Log(message);
            }
        }

        /// <summary>
        /// Puts the ball straight into the slot for number and sets the wheel to its final angle
        /// without animation.
        /// </summary>
        public void startRotationImmediate(string number, int wheelIndex)
        {
            int num = 0;
            for (int i = 0; i < numbers.Length; i++)
            {
                if (int.Parse(numbers[i]) == int.Parse(number))
                {
                    num = i;
                }
            }

            itemNumber = gameItemNumber[temp];
            ball.SetParent(placeHolders[num]);
            ball.localPosition = Vector3.zero;
            Debug.Log(anglePerItem + " itemNumber: " + itemNumber);
            if (plus)
            {
                maxAngle = 360 * randomTime + (float)itemNumber * anglePerItem;
            }
            else
            {
                maxAngle = -360 * randomTime + (float)itemNumber * anglePerItem;
            }

            ball.gameObject.SetActive(value: true);
            // A time of 0 skips the loop in SpinTheWheel, so the angle is set at once, two items
            // short of maxAngle: 18 degrees less with 9 degrees per item.
            StartCoroutine(SpinTheWheel(0f, maxAngle + -(anglePerItem * 2f), number, wheelIndex));
        }

        /// <summary>
        /// Eases the wheel from its current z angle to the absolute angle maxAngle over time
        /// seconds along animationCurves[0].
        /// </summary>
        private IEnumerator SpinTheWheel(float time, float maxAngle, string number, int wheelIndex)
        {
            float timer = 0f;
            float startAngle = base.transform.eulerAngles.z;
            // Turns maxAngle into the distance to travel; start plus distance lands on the
            // original target.
            maxAngle -= startAngle;
            while (timer < time)
            {
                // The curve value at timer/time scales the distance, so the curve should run from
                // 0 at 0 to 1 at 1.
                float angle = maxAngle * animationCurves[0].Evaluate(timer / time);
                base.transform.eulerAngles = new Vector3(0f, 0f, angle + startAngle);
                timer += Time.deltaTime;
                yield return 0;
            }

            // Snaps to the exact target after the loop, whatever the curve gave on the last frame.
            base.transform.eulerAngles = new Vector3(0f, 0f, maxAngle + startAngle);
        }

        /// <summary>
        /// Only clears drawGiz; no gizmos are drawn.
        /// </summary>
        private void OnDrawGizmos()
        {
            if (drawGiz)
            {
                drawGiz = false;
            }
        }
    }

    public class Wheel_RT : MonoBehaviour
    {
        public Transform[] placeHolders;

        public Ball_RT ball;

        public Transform ballStartPos;

        public int target;

        public GameObject wheelImage;

        public float distance;

        /// <summary>
        /// Result values in wheel order; startRotation indexes placeHolders by the result number
        /// itself, not by this array.
        /// </summary>
        public int[] numbers = new int[38]
        {
        0, 28, 9, 26, 30, 11, 7, 20, 32, 17, 5, 22, 34, 15, 3, 24, 36, 13, 1,
        37, 27, 10, 25, 29, 12, 8, 19, 31, 18, 6, 21, 33, 16, 4, 23, 35, 14, 2
        };

        private GameR gameS => GetComponentInParent<GameR>();

        /// <summary>
        /// Turns the wheel and its image together, 360 degrees per speed seconds, after lining the
        /// image up with the wheel.
        /// </summary>
        public void StartWheelSpin(int speed)
        {
            wheelImage.transform.rotation = base.transform.rotation;
            LeanTween.rotateAroundLocal(base.gameObject, Vector3.back, 360f, speed).setLoopType(LeanTweenType.animationCurve);
            LeanTween.rotateAroundLocal(wheelImage, Vector3.back, 360f, speed).setLoopType(LeanTweenType.animationCurve);
        }

        /// <summary>
        /// Hides the ball and stops both rotation tweens.
        /// </summary>
        public void StopWheelSpin()
        {
            ball.gameObject.SetActive(false);
            LeanTween.cancel(base.gameObject);
            LeanTween.cancel(wheelImage);
        }

        public void ResetWheel()
        {
            StopWheelSpin();
        }

        public void SpinWheelSeq1(string luckyNo, float totalWon)
        {
            StartCoroutine(startRotation(luckyNo, totalWon));
        }

        /// <summary>
        /// Spins the wheel, runs the ball at three falling settings for 3, 3 and 2 seconds, then
        /// waits until the ball is near the target slot before seating it and signalling the
        /// result.
        /// </summary>
        private IEnumerator startRotation(string luckyNo, float totalWon)
        {
            StartWheelSpin(2);
            int lucky = int.Parse(luckyNo);
            // The result number indexes placeHolders directly, so slots must be ordered by number
            // from 0 up to 37.
            Transform target_T = placeHolders[lucky];
            ball.transform.position = ballStartPos.position;
            ball.gameObject.SetActive(true);
            ball.transform.SetParent(base.transform);
            ball.enabled = true;
            // Ball_RT's parameters are stepped down in three stages at fixed delays, so the ball
            // does nothing else for at least 8 seconds.
            ball.SetballParameters(200f, 200f, 10f);
            ball.gameObject.SetActive(true);
            yield return new WaitForSeconds(3f);
            ball.SetballParameters(155f, 155f, 7f);
            yield return new WaitForSeconds(3f);
            ball.SetballParameters(130f, 130f, 5f);
            yield return new WaitForSeconds(2f);
            // Checked once per frame; the coroutine stays here until the ball is within 10 units
            // of the slot.
            distance = Vector3.Distance(target_T.position, ball.transform.position);
            while (distance > 10f)
            {
                distance = Vector3.Distance(target_T.position, ball.transform.position);
                yield return null;
            }
            // A positive total plays the win sound and shows the amount in GameR's win dialog;
            // zero or less plays the no-win sound.
            if (totalWon > 0f)
            {
                gameS.PlayMusic(GameUtil.Music.WIN);
                gameS.ShowWindialog(totalWon.ToString("F"));
            }
            else
            {
                gameS.PlayMusic(GameUtil.Music.NO_WIN);
            }

            Debug.Log("Distance between ball and target " + Vector3.Distance(target_T.position, ball.transform.position));
            // Parenting to the slot and disabling Ball_RT lets the ball ride with the wheel at the
            // slot's centre.
            ball.transform.SetParent(target_T);
            ball.enabled = false;
            ball.transform.localPosition = Vector3.zero;
            LeanTween.cancel(base.gameObject);
            LeanTween.cancel(wheelImage);
            // The wheel then keeps turning at the slower 5-second turn.
            StartWheelSpin(5);
        }
    }
    public class Windialog_RT : MonoBehaviour
    {
        public Text winTxt;

        public void SetWinAmount(string winAmount)
        {
            winTxt.text = winAmount;
        }
    }
}
