/*
 * Loads a player's ticket history for a date range from the game server and turns each JSON record
 * into a GameSummaryC. It then shows the sale, win, claim, commission and net totals in UI text
 * fields. OnReportPressed (today only) and OnViewReultPresed (dates from the two calendars) both
 * start the loadData coroutine, which fills gameSummary and hands it to PopulateGameHistory.
 * Buttons are disabled while a request is in flight: loadData re-enables reportViewBtn, and
 * PopulateGameHistory re-enables the info panel's report button. PrintReport builds a text summary
 * from the totals left by the last PopulateGameHistory call.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SFSLitJson;
using System;
using Aptitude;

namespace EuropeanRoulette2
{
    public class Report_RT : MonoBehaviour
    {
        /// <summary>
        /// The two calendars bound the range: gameHistory0 is the from date and gameHistory1 the to
        /// date, both in OnViewReultPresed and in PrintReport.
        /// </summary>
        [Header("Calenders")]
        public CalendarController gameHistory0;
        public CalendarController gameHistory1;

        [Space]
        public Button reportViewBtn;
        /// <summary>
        /// Raw response text of the most recent request, shared by loadData and loadDataGH.
        /// </summary>
        string data;
        /// <summary>
        /// Running totals are written by PopulateGameHistory and read back by PrintReport. They are
        /// zeroed at the start of each PopulateGameHistory call, so they only reflect the list
        /// passed last.
        /// </summary>
        double playTotal;
        double wonTotal;
        double endPTotal;
        double totalClaim;
        double totalUnclaim;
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
        /// Display dates copied from the calendars' dateM fields each time PrintReport runs.
        /// </summary>
        public string dateF;
        public string dateT;
        double commiTotal;
        double totalNtp;
        double totalNtpPer;
        /// <summary>
        /// Text built by PrintReport; each call overwrites it.
        /// </summary>
        string reportData;
        /// <summary>
        /// Parsed tickets of the current report. The list is cleared when the report opens and
        /// again before each parse, so results don't pile up across loadData requests.
        /// </summary>
        public List<GameSummaryC> gameSummary = new List<GameSummaryC>();

        public void OnReportPressed()
        {
            // Clear both calendars and lock both report buttons until the response has been
            // handled.
            gameHistory0.Reset();
            gameHistory1.Reset();
            reportViewBtn.interactable = false;
            gameObject.SetActive(true);
            gameSummary.Clear();
            GetComponentInParent<InfoPanel_RT>().reportBtn.interactable = false;
            {
                string url = GameController.baseURL;
                // Both range bounds are today's local midnight, in milliseconds since the Unix
                // epoch, sent as whole numbers. A date with no time part is an exact multiple of
                // 86,400,000 ms, so the "####" format prints just the integer digits; for example,
                // one day after the epoch gives 86400000.
                System.DateTime epochStart = new System.DateTime(1970, 1, 1);
                System.DateTime currentDate = new System.DateTime(System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day);
                TimeSpan dt = currentDate - epochStart;
                string startDate = dt.TotalMilliseconds.ToString("####");
                string endDate = dt.TotalMilliseconds.ToString("####");
                // Same playerGames query as OnViewReultPresed, only with from and to set to the
                // same day.
                string urls = url + "playerGames?username=" + GameController.Instance.userName + "&fromDate=" + startDate + "&toDate=" + endDate;
                WWW w = new WWW(urls);
                StartCoroutine(loadData(w));
            }
        }
        /// <summary>
        /// Returns the response body once the request has finished, and otherwise the literal "not
        /// loaded". That text is not JSON, so loadData's parse fails and it takes its early-exit
        /// path.
        /// </summary>
        string jsonDataParse(WWW url)
        {
            if (url.isDone)
            {
                return url.text;
            }
            else
            {
                return "not loaded";
            }
        }
        /// <summary>
        /// Waits one frame at a time for the request, then expects a JSON array of up to two
        /// arrays. Element 0 holds full tickets with their bets, and element 1 holds shorter game
        /// records. Any further top-level elements are skipped, and each record becomes a
        /// GameSummaryC in gameSummary.
        /// </summary>
        IEnumerator loadData(WWW url)
        {
            while (!url.isDone)
            {
                yield return null;
            }
            data = jsonDataParse(url);
            Debug.Log(url.url);
            JsonData data1 = null;
            // A failed parse only logs the message; data1 stays null and is handled just below.
            try
            {
                data1 = JsonMapper.ToObject(data);
            }
            catch (Exception e)
            {
                Debug.Log(e.Message);
            }
            // On an unreadable response, give both buttons back and stop without touching the
            // totals on screen.
            if (data1 == null)
            {
                reportViewBtn.interactable = true;
                GetComponentInParent<InfoPanel_RT>().reportBtn.interactable = true;
                yield break;
            }
            string gameID = string.Empty;
            gameSummary.Clear();
            // PopulateGameHistory runs at the end of each outer pass. With two arrays, the UI is
            // filled first from the tickets alone and then from tickets plus records, and only the
            // last pass's totals stay on screen.
            for (int j = 0; j < data1.Count; j++)
            {

                if (j == 0)
                {
                    for (int i = 0; i < data1[j].Count; i++)
                    {
                        int pCs = (int)data1[j][i]["playedChips"];
                        int wCs = (int)data1[j][i]["winChips"];
                        int gameIdd = (int)data1[j][i]["gameId"];
                        int PSV = (int)data1[j][i]["bonusSpinVal"];
                        string LN = (string)data1[j][i]["luckyNo"];
                        string gameName = (string)data1[j][i]["gameName"];
                        string deviceType = (string)data1[j][i]["deviceType"];
                        gameID = gameIdd.ToString();
                        double comm = (double)data1[j][i]["stokezPoints"];
                        string agentName = (string)data1[j][i]["agent"];

                        // Games known by name get a two-letter code spliced into the middle of the
                        // numeric id, with the shorter half first when the length is odd. For
                        // gameId 12345 and "Double Chance": length 5, so n = 2, giving "12" + "DC"
                        // + "345" = "12DC345". Names not listed keep the plain digits.
                        switch (gameName)
                        {
                            case "Play Jeeto":
                            case "Khelo Jeeto":
                            case "Play Smart":

                                int m = gameID.Length / 2;
                                string firstHalf = gameID.Substring(0, m);
                                string secondHalf = gameID.Substring(m, gameID.Length - m);
                                gameID = firstHalf + "TC" + secondHalf;
                                break;
                            case "Double Chance":
                                int n = gameID.Length / 2;
                                string firstHalf1 = gameID.Substring(0, n);
                                string secondHalf1 = gameID.Substring(n, gameID.Length - n);
                                gameID = firstHalf1 + "DC" + secondHalf1;

                                break;
                            case "Spin2win":
                                int o = gameID.Length / 2;
                                string firstHalf2 = gameID.Substring(0, o);
                                string secondHalf2 = gameID.Substring(o, gameID.Length - o);
                                gameID = firstHalf2 + "SW" + secondHalf2;
                                break;
                            case "Lucky Win":
                                int p = gameID.Length / 2;
                                string firstHalf3 = gameID.Substring(0, p);
                                string secondHalf3 = gameID.Substring(p, gameID.Length - p);
                                gameID = firstHalf3 + "LW" + secondHalf3;
                                break;

                        }

                        int tId = (int)data1[j][i]["ticketId"];
                        bool claimedd = (bool)data1[j][i]["claimed"];
                        string drawTime = (string)data1[j][i]["spinTime"];
                        string ticketTime = (string)data1[j][i]["ticketTime"];
                        bool canceled = (bool)data1[j][i]["cancelled"];
                        List<GameUtil.Bets> twoDigitBetList = new List<GameUtil.Bets>();
                        List<GameUtil.Bets> oneDigitBetList = new List<GameUtil.Bets>();
                        List<GameUtil.Bets> threeDigitBetList = new List<GameUtil.Bets>();
                        // Bets are split by the length of seatNo into one-, two- and three-digit
                        // lists; a seat of any other length is not kept.
                        for (int k = 0; k < data1[j][i]["bets"].Count; k++)
                        {
                            string seatNo = (string)data1[j][i]["bets"][k]["seatNo"];
                            int c = (int)data1[j][i]["bets"][k]["chips"];
                            double prize = (double)data1[j][i]["bets"][k]["prize"];
                            GameUtil.Bets bets = new GameUtil.Bets(seatNo, c, prize);
                            if (seatNo.Length == 1)
                            {
                                oneDigitBetList.Add(bets);
                            }
                            else if (seatNo.Length == 2)
                            {
                                twoDigitBetList.Add(bets);
                            }
                            else if (seatNo.Length == 3)
                            {
                                threeDigitBetList.Add(bets);
                            }
                        }
                        // Sort reorders each list in place by numeric seat, so its return value is
                        // not needed here.
                        Sort(oneDigitBetList);
                        Sort(twoDigitBetList);
                        Sort(threeDigitBetList);

                        GameSummaryC gameHistory = new GameSummaryC(gameName, deviceType, gameID, pCs, wCs, claimedd, tId, oneDigitBetList, twoDigitBetList, threeDigitBetList, LN, PSV, drawTime, ticketTime, canceled, comm);
                        gameSummary.Add(gameHistory);
                    }
                }
                else
                if (j == 1)
                {
                    for (int i = 0; i < data1[j].Count; i++)
                    {
                        int pCs = (int)data1[j][i]["playedChips"];
                        int wCs = (int)data1[j][i]["winChips"];
                        int gameIdd = (int)data1[j][i]["gameId"];
                        int PSV = (int)data1[j][i]["bonusSpinVal"];
                        string LN = (string)data1[j][i]["luckyNo"];
                        string gameName = (string)data1[j][i]["gameName"];
                        string deviceType = (string)data1[j][i]["deviceType"];
                        gameID = gameIdd.ToString();
                        double comm = (double)data1[j][i]["stokezPoints"];

                        switch (gameName)
                        {
                            case "Play Jeeto":
                            case "Khelo Jeeto":
                            case "Play Smart":

                                int m = gameID.Length / 2;
                                string firstHalf = gameID.Substring(0, m);
                                string secondHalf = gameID.Substring(m, gameID.Length - m);
                                gameID = firstHalf + "TC" + secondHalf;
                                break;
                            case "Double Chance":
                                int n = gameID.Length / 2;
                                string firstHalf1 = gameID.Substring(0, n);
                                string secondHalf1 = gameID.Substring(n, gameID.Length - n);
                                gameID = firstHalf1 + "DC" + secondHalf1;

                                break;
                            case "Spin2win":
                                int o = gameID.Length / 2;
                                string firstHalf2 = gameID.Substring(0, o);
                                string secondHalf2 = gameID.Substring(o, gameID.Length - o);
                                gameID = firstHalf2 + "SW" + secondHalf2;
                                break;
                            case "Lucky Win":
                                int p = gameID.Length / 2;
                                string firstHalf3 = gameID.Substring(0, p);
                                string secondHalf3 = gameID.Substring(p, gameID.Length - p);
                                gameID = firstHalf3 + "LW" + secondHalf3;
                                break;

                        }
                        // Ticket fields are not read from these records; they get fixed values
                        // instead: ticket 1, claimed, not cancelled, no bets. Because they count
                        // as claimed and not cancelled, their winChips add to the claim total and
                        // lower the end point.
                        int tId = 1;
                        bool claimedd = true;
                        string drawTime = "spinTime";
                        string ticketTime = "ticketTime";
                        bool canceled = false;
                        List<GameUtil.Bets> twoDigitBetList = new List<GameUtil.Bets>();
                        List<GameUtil.Bets> oneDigitBetList = new List<GameUtil.Bets>();
                        List<GameUtil.Bets> threeDigitBetList = new List<GameUtil.Bets>();
                        Sort(oneDigitBetList);
                        Sort(twoDigitBetList);
                        Sort(threeDigitBetList);

                        GameSummaryC gameHistory = new GameSummaryC(gameName, deviceType, gameID, pCs, wCs, claimedd, tId, oneDigitBetList, twoDigitBetList, threeDigitBetList, LN, PSV, drawTime, ticketTime, canceled, comm);
                        gameSummary.Add(gameHistory);
                    }
                }
                PopulateGameHistory(gameSummary);
            }
            // Only the view button is re-enabled here; the info panel's report button is
            // re-enabled inside PopulateGameHistory.
            reportViewBtn.interactable = true;
        }
        
        /// <summary>
        /// Maps 0 to 3 to the room names queried by loadDataGH; any other index gives an empty
        /// string.
        /// </summary>
        string GameRoomName(int index)
        {
            string gameName = string.Empty;
            switch (index)
            {
                case 0:
                    gameName = "TC1";
                    break;
                case 1:
                    gameName = "DC1";
                    break;
                case 2:
                    gameName = "STW1";
                    break;
                case 3:
                    gameName = "JJ1";
                    break;
            }
            return gameName;
        }
        /// <summary>
        /// Requests the index endpoint for each of the four rooms in turn, waiting for each
        /// response before sending the next. Every record is appended to whatever gameSummary
        /// already holds, with "RT" spliced into the id; for example, 1234 becomes "12RT34".
        /// </summary>
        IEnumerator loadDataGH()
        {
            for (int k = 0; k < 4; k++)
            {
                string url = GameController.baseURL;
                string urls = url + "index?username=" + GameController.Instance.userName + "&gameName=" + GameRoomName(k);
                Debug.Log(urls);
                WWW w = new WWW(urls);
                while (!w.isDone)
                {
                    yield return null;
                }
                data = jsonDataParse(w);
                JsonData data1 = JsonMapper.ToObject(data);
                Debug.Log("count : " + data1.Count);
                for (int j = 0; j < data1.Count; j++)
                {
                    int pCs = (int)data1[j]["playedChips"];
                    int wCs = (int)data1[j]["winChips"];
                    int gameIdd = (int)data1[j]["gameId"];
                    string result = (string)data1[j]["luckyNo"];
                    List<GameUtil.Bets> twoDigitBetList = new List<GameUtil.Bets>();
                    List<GameUtil.Bets> oneDigitBetList = new List<GameUtil.Bets>();
                    List<GameUtil.Bets> threeDigitBetList = new List<GameUtil.Bets>();
                    string gameID = gameIdd.ToString();
                    int n = gameID.Length / 2;
                    string firstHalf = gameID.Substring(0, n);
                    string secondHalf = gameID.Substring(n, gameID.Length - n);
                    gameID = firstHalf + "RT" + secondHalf;
                    // Only the id, played chips and win chips come from the record; the other
                    // fields are fixed. With claimed and cancelled both false, these wins count as
                    // unclaimed in PopulateGameHistory.
                    GameSummaryC gameHistory = new GameSummaryC("gameName", "deviceType", gameID, pCs, wCs, false, 0, oneDigitBetList, twoDigitBetList, threeDigitBetList, "LN", 1, "drawTime", "ticketTime", false, 0);
                    gameSummary.Add(gameHistory);
                }
            }
            PopulateGameHistory(gameSummary);
            reportViewBtn.interactable = true;
        }

        /// <summary>
        /// Sums the non-cancelled entries and writes the results with the "F" fixed-point format.
        /// End point is sales minus claimed wins, NTP is end point minus commission, and NTP % is
        /// NTP as a share of sales. Example: played 1000, won 400 of which 300 claimed, commission
        /// 50, giving end point 700, NTP 650 and NTP % 65.00. With no sales, the percentage is set
        /// to 0 rather than dividing by zero.
        /// </summary>
        void PopulateGameHistory(List<GameSummaryC> gameHistoryList)
        {
            playTotal = 0;
            wonTotal = 0;
            endPTotal = 0;
            commiTotal = 0;
            totalClaim = 0;
            totalUnclaim = 0;
            totalNtp = 0;
            totalNtpPer = 0;
            GameController Game = GameController.Instance;
            foreach (GameSummaryC x in gameHistoryList)
            {
                // Cancelled tickets add nothing to any total, not even to the played amount.
                if (!x.cancelled)
                {
                    playTotal += x.playedChips;
                    wonTotal += x.winChips;
                    commiTotal += x.stockzPoint;
                    if (x.claimed)
                    {
                        totalClaim += x.winChips;
                    }
                    else
                    {
                        totalUnclaim += x.winChips;
                    }
                }
            }
            endPTotal = playTotal - totalClaim;
            totalNtp = endPTotal - commiTotal;
            totalNtpPer = playTotal != 0 ? (totalNtp * 100)/playTotal : 0;
            userName.text = Game.userName;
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
        /// Hides each calendar's first child, then requests playerGames for the range, sending the
        /// calendars' date strings as they are. gameSummary is cleared by loadData once the
        /// response parses.
        /// </summary>
        public void OnViewReultPresed()
        {
            reportViewBtn.interactable = false;
            string url = GameController.baseURL;
            gameHistory0.transform.GetChild(0).gameObject.SetActive(false);
            gameHistory1.transform.GetChild(0).gameObject.SetActive(false);
            string fromD = gameHistory0.date;
            string todate = gameHistory1.date;
            string urls = url + "playerGames?username=" + GameController.Instance.userName + "&fromDate=" + fromD + "&toDate=" + todate;
            WWW w = new WWW(urls);
            StartCoroutine(loadData(w));
        }
        /// <summary>
        /// Builds a plain-text sale report into reportData from the totals of the last
        /// PopulateGameHistory call. The numbers use default double formatting rather than the "F"
        /// format used on screen, and they are all zero if no report has loaded yet.
        /// </summary>
        public void PrintReport()
        {
            dateF = gameHistory0.dateM;
            dateT = gameHistory1.dateM;
            reportData = "" +
                "      RETAILER SALE REPORT\n" +
                "Retailer Name : " + GameController.Instance.userName + "\n" +
                "From Date : " + dateF + "\n" +
                "To Date : " + dateT + "\n" +
                "Sale Point : " + playTotal + "\n" +
                "Win Point : " + wonTotal + "\n" +
                "Claim Point : " + totalClaim + "\n" +
                "Commi Point : " + commiTotal + "\n" +
                "NTP Point : " + totalNtp + "\n";
        }
        /// <summary>
        /// Bubble sort in place by the integer value of seatNo, returning the same list. Pass i
        /// stops i places from the end, because the largest remaining value has already bubbled
        /// there. For seats "7", "3", "5", pass 1 gives 3, 5, 7 and pass 2 finds nothing to swap.
        /// Equal values are never swapped, so their order is kept, and non-numeric seats count as 0
        /// and move to the front.
        /// </summary>
        public List<GameUtil.Bets> Sort(List<GameUtil.Bets> twoDigitBetList)
        {
            for (int i = 1; i <= twoDigitBetList.Count; i++)
                for (int j = 0; j < twoDigitBetList.Count - i; j++)
                    if (ParseStrin(twoDigitBetList[j].seatNo) > ParseStrin(twoDigitBetList[j + 1].seatNo))
                    {
                        GameUtil.Bets temp = twoDigitBetList[j];
                        twoDigitBetList[j] = twoDigitBetList[j + 1];
                        twoDigitBetList[j + 1] = temp;
                    }
            return twoDigitBetList;
        }

        /// <summary>
        /// Returns 0 when the string is not an integer, because TryParse sets num to 0 on failure.
        /// </summary>
        int ParseStrin(string data)
        {
            int num;
            int.TryParse(data, out num);
            return num;
        }
    }
}
