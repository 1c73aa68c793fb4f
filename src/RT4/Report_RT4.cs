/*
 * Builds a sales report for the logged-in user by requesting that player's games from the server
 * for a date range. It turns the JSON reply into GameSummaryC records and sums them into totals
 * shown in Text fields. OnReportPressed asks for today only, while OnViewReultPresed uses the
 * dates picked in the two calendar controllers. Both start the loadData coroutine, which refills
 * the shared gameSummary list and calls PopulateGameHistory to compute and display the totals. The
 * report button stays non-interactable while a request is in flight and is re-enabled when parsing
 * finishes or the request errors. PrintReport only formats the totals from the last
 * PopulateGameHistory run, so it reflects whatever was loaded most recently.
 */
using Aptitude;
using SFSLitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace RT4
{
    public class Report_RT4 : MonoBehaviour
    {
        [Header("Calenders")]
        public CalendarController gameHistory0;
        public CalendarController gameHistory1;

        [Space]
        public Button reportViewBtn;

        /// <summary>
        /// Raw text of the most recent response, written by both loadData and loadDataGH just
        /// before it is parsed.
        /// </summary>
        string data;

        /// <summary>
        /// Running totals are zeroed and rebuilt on every PopulateGameHistory call; PrintReport
        /// reads whatever values they hold at that moment.
        /// </summary>
        double playTotal;
        double wonTotal;
        double endPTotal;
        double totalClaim;
        double totalUnclaim;
        /// <summary>
        /// Cleared both when a report is opened and after a successful response arrives, so a
        /// failed request leaves the previous records and totals in place; loadDataGH appends
        /// without clearing.
        /// </summary>
        public List<GameSummaryC> gameSummary = new List<GameSummaryC>();

        public Text date;

        /// <summary>
        /// Filled by PopulateGameHistory with fixed-point strings of the totals, apart from
        /// userName, which gets the controller's user name.
        /// </summary>
        public Text userName, bet, win, endPoint, commi, claim, unclaim, ntp, ntpPer;
        /// <summary>
        /// Set only by PrintReport, from the calendars' dateM strings rather than the date strings
        /// used in the query.
        /// </summary>
        public string dateF;
        public string dateT;
        double commiTotal;
        string reportData;
        double totalNtp;
        double totalNtpPer;

        /// <summary>
        /// Resets both calendars, locks the button and shows the panel before requesting a report
        /// whose from and to dates are both today.
        /// </summary>
        public void OnReportPressed()
        {
            gameHistory0.Reset();
            gameHistory1.Reset();
            reportViewBtn.interactable = false;
            gameObject.SetActive(true);
            gameSummary.Clear();
            var baseUrl = GameController.baseURL;
            DateTime origin = new DateTime(1970, 1, 1);
            // Time of day is dropped, so the span below is whole days; for example, the date
            // 1970-01-02 gives 86,400,000 ms. No time-zone conversion is applied: the local
            // calendar date is counted from 1970-01-01.
            DateTime currentDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
            TimeSpan leDate = (currentDate - origin);

            // The "####" pattern prints the whole millisecond count with no separators or
            // decimals; from and to are the same value.
            string fromString = leDate.TotalMilliseconds.ToString("####");
            string toString = leDate.TotalMilliseconds.ToString("####");
            var js = baseUrl + "playerGames?username=" + GameController.Instance.userName + "&fromDate=" + fromString + "&toDate=" + toString;
            var url = new WWW(js);
            StartCoroutine(loadData(url));
        }

        /// <summary>
        /// Returns the body only once the request has finished; both coroutines wait for isDone
        /// before calling, so they get the real text.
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
        /// Polls the request once per frame. On an error it logs the message, unlocks the button
        /// and stops, leaving gameSummary and the displayed totals unchanged.
        /// </summary>
        private IEnumerator loadData(WWW url)
        {
            while (!url.isDone)
            {
                yield return null;
            }
            if (!string.IsNullOrEmpty(url.error))
            {
                Debug.Log(url.error);
                reportViewBtn.interactable = true;
                yield break;
            }

            data = jsonDataParse(url);
            Debug.Log(url.url);
            // The reply is expected to be a JSON array: element 0 holds ticket records with full
            // bet details, and element 1 holds records with only summary fields.
            JsonData data1 = JsonMapper.ToObject(data);
            string gameID = "";
            gameSummary.Clear();

            // PopulateGameHistory runs after every outer element, so the totals are rebuilt each
            // time and the last run covers every record parsed. Elements past index 1 add no
            // records.
            for (var i = 0; i < data1.Count; i++)
            {
                if (i == 0)
                {

                    for (int ii = 0; ii < data1[i].Count; ii++)
                    {
                        // Each field is cast explicitly, so every record must carry these keys
                        // with matching JSON types for the parse to continue.
                        var pCs = (int)data1[i][ii]["playedChips"];
                        var wCs = (int)data1[i][ii]["winChips"];
                        var gameIdd = (int)data1[i][ii]["gameId"];
                        var PSV = (int)data1[i][ii]["bonusSpinVal"];
                        var LN = (string)data1[i][ii]["luckyNo"];
                        var gameName = (string)data1[i][ii]["gameName"];
                        var deviceType = (string)data1[i][ii]["deviceType"];
                        gameID = gameIdd.ToString();

                        // Inserts a two-letter game code in the middle of the numeric id, with the
                        // shorter half first. For example, gameId 12345 gives half = 2 and becomes
                        // "12TC345". Games not listed keep the plain number.
                        switch (gameName)
                        {
                            case "Play Jeeto":
                            case "Khelo Jeeto":
                            case "Play Smart":
                                int half = gameID.Length / 2;
                                string firstHalf = gameID.Substring(0, half);
                                string secondHalf = gameID.Substring(half, gameID.Length - half);
                                gameID = firstHalf + "TC" + secondHalf;
                                break;
                            case "Double Chance":
                                half = gameID.Length / 2;
                                firstHalf = gameID.Substring(0, half);
                                secondHalf = gameID.Substring(half, gameID.Length - half);
                                gameID = firstHalf + "DC" + secondHalf;
                                break;

                            case "Spin2win":
                                half = gameID.Length / 2;
                                firstHalf = gameID.Substring(0, half);
                                secondHalf = gameID.Substring(half, gameID.Length - half);
                                gameID = firstHalf + "SW" + secondHalf;
                                break;
                            case "Lucky Win":
                                half = gameID.Length / 2;
                                firstHalf = gameID.Substring(0, half);
                                secondHalf = gameID.Substring(half, gameID.Length - half);
                                gameID = firstHalf + "LW" + secondHalf;
                                break;

                        }
                        // The claimed and cancelled flags read here decide later whether the win
                        // counts as claimed or unclaimed, and whether the record counts at all.
                        var tId = (int)data1[i][ii]["ticketId"];
                        var claimedd = (bool)data1[i][ii]["claimed"];
                        var drawTime = (string)data1[i][ii]["spinTime"];
                        var ticketTime = (string)data1[i][ii]["ticketTime"];
                        var canceled = (bool)data1[i][ii]["cancelled"];

                        List<GameUtil.Bets> batA = new List<GameUtil.Bets>();
                        List<GameUtil.Bets> batB = new List<GameUtil.Bets>();
                        List<GameUtil.Bets> batC = new List<GameUtil.Bets>();

                        // Bets are grouped by the length of seatNo: one, two or three characters
                        // go to batA, batB or batC. Seats of any other length are not kept.
                        for (var bet = 0; bet < data1[i][ii]["bets"].Count; bet++)
                        {
                            var seatNo = (string)data1[i][ii]["bets"][bet]["seatNo"];
                            var chipss = (int)data1[i][ii]["bets"][bet]["chips"];
                            var value = (double)data1[i][ii]["bets"][bet]["prize"];
                            GameUtil.Bets bB = new GameUtil.Bets(seatNo, chipss, value);
                            if (seatNo.Length == 1)
                            {
                                batA.Add(bB);
                            }
                            else if (seatNo.Length == 2)
                            {
                                batB.Add(bB);
                            }
                            else if (seatNo.Length == 3)
                            {
                                batC.Add(bB);
                            }

                        }
                        // Sort reorders each list in place by numeric seat, so its return value is
                        // not needed here.
                        Sort(batA);
                        Sort(batB);
                        Sort(batC);
                        // stokezPoints becomes the record's stockzPoint, which PopulateGameHistory
                        // sums as commission.
                        var comm = (double)data1[i][ii]["stokezPoints"];
                        var agentName = (String)data1[i][ii]["agent"];
                        GameSummaryC summs = new GameSummaryC(gameName, deviceType, gameID, pCs, wCs, claimedd, tId, batA, batB, batC, LN, PSV, drawTime, ticketTime, canceled, comm);
                        gameSummary.Add(summs);
                    }

                }
                else if (i == 1)
                {
                    // Records in the second element carry only summary fields. The ticket id,
                    // times and flags get fixed values, and the bet lists stay empty.
                    for (int ii = 0; ii < data1[i].Count; ii++)
                    {
                        var pCs = (int)data1[i][ii]["playedChips"];
                        var wCs = (int)data1[i][ii]["winChips"];
                        var gameIdd = (int)data1[i][ii]["gameId"];
                        var PSV = (int)data1[i][ii]["bonusSpinVal"];
                        var LN = (string)data1[i][ii]["luckyNo"];
                        var gameName = (string)data1[i][ii]["gameName"];
                        var deviceType = (string)data1[i][ii]["deviceType"];

                        gameID = gameIdd.ToString();
                        var comm = (double)data1[i][ii]["stokezPoints"];

                        switch (gameName)
                        {
                            case "Play Jeeto":
                            case "Khelo Jeeto":
                            case "Play Smart":
                               int half = gameID.Length / 2;
                                string firstHalf = gameID.Substring(0, half);
                                string secondHalf = gameID.Substring(half, gameID.Length - half);
                                gameID = firstHalf + "TC" + secondHalf;
                                break;
                            case "Double Chance":
                                half = gameID.Length / 2;
                                firstHalf = gameID.Substring(0, half);
                                secondHalf = gameID.Substring(half, gameID.Length - half);
                                gameID = firstHalf + "DC" + secondHalf;
                                break;
                            case "Spin2win":
                                half = gameID.Length / 2;
                                firstHalf = gameID.Substring(0, half);
                                secondHalf = gameID.Substring(half, gameID.Length - half);
                                gameID = firstHalf + "SW" + secondHalf;
                                break;
                            case "Lucky Win":
                                half = gameID.Length / 2;
                                firstHalf = gameID.Substring(0, half);
                                secondHalf = gameID.Substring(half, gameID.Length - half);
                                gameID = firstHalf + "LW" + secondHalf;
                                break;
                        }

                        var tId = 1;
                        // With claimed true and cancelled false, each of these records adds its
                        // winChips to the claimed total and its playedChips to the sale total.
                        var claimedd = true;
                        var drawTime = "spinTime";
                        var ticketTime = "ticketTime";
                        var canceled = false;
                        List<GameUtil.Bets> bC = new List<GameUtil.Bets>();
                        List<GameUtil.Bets> batB = new List<GameUtil.Bets>();
                        List<GameUtil.Bets> batC = new List<GameUtil.Bets>();

                        Sort(bC);
                        Sort(batB);
                        Sort(batC);

                        GameSummaryC summs = new GameSummaryC(gameName, deviceType, gameID, (int)pCs, (int)wCs, claimedd, tId, bC, batB, batC, LN, PSV, drawTime, ticketTime, canceled, comm);
                        gameSummary.Add(summs);
                    }

                }
                PopulateGameHistory(gameSummary);
            }

            reportViewBtn.interactable = true;
        }
        /// <summary>
        /// Maps indexes 0 to 3 to the room codes that loadDataGH puts in its query; any other index
        /// yields an empty string.
        /// </summary>
        private string GameRoomName(int index)
        {
            var roomName = string.Empty;
            switch (index)
            {
                case 0:
                    roomName = "TC1";
                    break;
                case 1:
                    roomName = "DC1";
                    break;
                case 2:
                    roomName = "STW1";
                    break;
                case 3:
                    roomName = "JJ1";
                    break;
            }
            return roomName;
        }

        /// <summary>
        /// Requests the four rooms one after another, waiting for each reply before sending the
        /// next. Every record becomes a GameSummaryC with placeholder text and the id split around
        /// "RT". Because claimed is false and commission is 0.0, their wins count as unclaimed.
        /// Records from all four rooms accumulate in gameSummary before one PopulateGameHistory
        /// call.
        /// </summary>
        private IEnumerator loadDataGH()
        {
            for (var j = 0; j < 4; j++)
            {
                var urls = GameController.baseURL + "index?username=" + GameController.Instance.userName + "&gameName=" + GameRoomName(j);
                Debug.Log(urls);
                var url = new WWW(urls);

                while (!url.isDone)
                {
                    yield return null;
                }

                data = jsonDataParse(url);
                JsonData data1 = JsonMapper.ToObject(data);
                Debug.Log("count : " + data1.Count);
                for (var i = 0; i < data1.Count; i++)
                {
                    var pCs = (int)data1[i]["playedChips"];
                    var wCs = (int)data1[i]["winChips"];
                    var gameIdd = (int)data1[i]["gameId"];
                    var result = (string)data1[i]["luckyNo"];
                    List<GameUtil.Bets> batA = new List<GameUtil.Bets>();
                    List<GameUtil.Bets> batB = new List<GameUtil.Bets>();
                    List<GameUtil.Bets> batC = new List<GameUtil.Bets>();
                    string gameID = gameIdd.ToString();
                    int half = gameID.Length / 2;
                    string firstHalf = gameID.Substring(0, half);
                    string secondHalf = gameID.Substring(half, gameID.Length - half);
                    gameID = firstHalf + "RT" + secondHalf;

                    GameSummaryC summs = new GameSummaryC("gameName", "deviceType", gameID, pCs, wCs, false, 0, batA, batB, batC, "LN", 1, "drawTime", "ticketTime", false, 0.0);
                    gameSummary.Add(summs);

                }

            }
            PopulateGameHistory(gameSummary);


            reportViewBtn.interactable = true;
        }
        /// <summary>
        /// Zeroes every total and sums only records that are not cancelled. Wins are split into
        /// claimed and unclaimed by the claimed flag.
        /// </summary>
        private void PopulateGameHistory(List<GameSummaryC> gameHistoryList)
        {

            playTotal = 0;
            wonTotal = 0;
            endPTotal = 0;
            commiTotal = 0;
            totalClaim = 0;
            totalUnclaim = 0;
            totalNtp = 0;
            totalNtpPer = 0;
            var gs = GameController.Instance;
            foreach (GameSummaryC gh in gameHistoryList)
            {

                {
                    if ((!(gh.cancelled)))
                    {
                        playTotal += gh.playedChips;
                        wonTotal += gh.winChips;
                        commiTotal += gh.stockzPoint;
                        if (gh.claimed)
                        {
                            totalClaim += gh.winChips;
                        }
                        else
                        {
                            totalUnclaim += gh.winChips;
                        }
                    }
                }
            }

            // Derived values: end points = sale - claimed, NTP = end points - commission, and NTP%
            // = NTP as a share of sale. For example, sale 1000, claimed 300 and commission 50 give
            // end points 700, NTP 650 and 65%.
            endPTotal = (playTotal - totalClaim);
            totalNtp = (endPTotal - commiTotal);
            // With no sales, the percentage is shown as 0 instead of dividing by zero.
            totalNtpPer = playTotal != 0 ? ((totalNtp * 100) / playTotal) : 0;
            userName.text = gs.userName;
            // The "F" format shows fixed-point numbers using the current culture's default decimal
            // count.
            bet.text = playTotal.ToString("F");
            win.text = wonTotal.ToString("F");
            endPoint.text = endPTotal.ToString("F");
            commi.text = commiTotal.ToString("F");
            claim.text = totalClaim.ToString("F");
            unclaim.text = totalUnclaim.ToString("F");
            ntp.text = totalNtp.ToString("F");
            ntpPer.text = totalNtpPer.ToString("F");

        }

        /// <summary>
        /// Hides the first child of each calendar and requests the range between their date
        /// strings, which are passed into the query as they are. The calendars are not reset here,
        /// and gameSummary is cleared only once a successful reply is parsed.
        /// </summary>
        public void OnViewReultPresed()
        {
            reportViewBtn.interactable = false;
            var baseUrl = GameController.baseURL;
            gameHistory0.transform.GetChild(0).gameObject.SetActive(false);
            gameHistory1.transform.GetChild(0).gameObject.SetActive(false);
            string date0 = gameHistory0.date;
            string date1 = gameHistory1.date;

            var js = baseUrl + "playerGames?username=" + GameController.Instance.userName + "&fromDate=" + date0 + "&toDate=" + date1;
            var url = new WWW(js);
            StartCoroutine(loadData(url));
        }
        /// <summary>
        /// Composes the report text into reportData from the current totals. These use the default
        /// double-to-string conversion, not the "F" format shown on screen.
        /// </summary>
        public void PrintReport()
        {

            dateF = gameHistory0.dateM;
            dateT = gameHistory1.dateM;

            reportData = "      RETAILER SALE REPORT" + "\nRetailer Name : " + GameController.Instance.userName + "\nFrom Date : " + dateF + "\nTo Date : " + dateT + "\nSale Point : " + playTotal + "\nWin Point : " + wonTotal + "\nClaim Point : " + totalClaim + "\nCommi Point : " + commiTotal + "\nNTP Point : " + totalNtp + "\n";

        }
        /// <summary>
        /// Bubble sort in place, ascending by the integer value of seatNo. After pass i, the i
        /// largest values sit at the end. Elements swap only when strictly greater, so equal seats
        /// keep their order. For example, "3","1","2" becomes "1","2","3", and non-numeric seats
        /// count as 0 and move to the front.
        /// </summary>
        public List<GameUtil.Bets> Sort(List<GameUtil.Bets> inputArray)
        {
            for (int i = 1; i <= inputArray.Count; i++)
            {
                for (int j = 0; j < inputArray.Count - i; j++)
                {
                    if (ParseStrin(inputArray[j].seatNo) > ParseStrin(inputArray[j + 1].seatNo))
                    {
                        var tempVar = inputArray[j];
                        inputArray[j] = inputArray[j + 1];
                        inputArray[j + 1] = tempVar;
                    }
                }
            }
            return inputArray;
        }
        /// <summary>
        /// TryParse leaves number at 0 when parsing fails, so null or non-numeric seat strings
        /// compare as 0.
        /// </summary>
        int ParseStrin(string data)
        {
            int number;
            Int32.TryParse(data, out number);
            return number;
        }
    }

}
