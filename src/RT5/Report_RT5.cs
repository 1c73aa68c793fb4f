/*
 * Fetches a player's game history from the server, turns the JSON into GameSummaryC entries and
 * totals them into sale, win, claim, commission and net figures shown in Text fields.
 * OnReportPressed asks for the current day and OnViewReultPresed for the range picked in the two
 * calendars. Both start the loadData coroutine, which waits for the WWW request, rebuilds
 * gameSummary and calls PopulateGameHistory. The view button and the parent panel's report button
 * are disabled while a request runs. PrintReport turns the last totals into a text block in
 * reportData.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Aptitude;
using RT5;
using SFSLitJson;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

namespace RT5
{
    public class Report_RT5 : MonoBehaviour
    {
        [Header("Calenders")] public CalendarController gameHistory0;
        public CalendarController gameHistory1;
        [Space] public Button reportViewBtn;
        private string data;
        /// <summary>
        /// Totals from the latest PopulateGameHistory run, kept in fields so PrintReport can reuse
        /// them.
        /// </summary>
        private double playTotal = 0.00;
        private double wonTotal = 0.00;
        private double endPTotal = 0.00;
        private double totalClaim = 0.00;
        private double totalUnclaim = 0.00;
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
        public string dateF;
        public string dateT;

        private double commiTotal = 0;
        private double totalNtp = 0;
        private double totalNtpPer = 0;
        /// <summary>
        /// Cleared and refilled by loadData; loadDataGH appends to it without clearing.
        /// </summary>
        public List<GameSummaryC> gameSummary = new List<GameSummaryC>();
        private string reportData;

        /// <summary>
        /// Resets both calendars and clears gameSummary before requesting the current day.
        /// </summary>
        public void OnReportPressed()
        {
            gameHistory0.Reset();
            gameHistory1.Reset();
            reportViewBtn.interactable = false;
            this.gameObject.SetActive(true);
            gameSummary.Clear();
            GetComponentInParent<InfoPanel_RT5>().reportBtn.interactable = false;
            string baseUrl = GameController.baseURL;
            // Local midnight today expressed as milliseconds since the start of 1970. "####"
            // prints the whole number with no decimals, so midnight two days after that start
            // gives "172800000". Both bounds get the same value.
            DateTime startTime = new DateTime(1970, 1, 1);
            DateTime nowTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
            var timeDiff = (nowTime - startTime);
            string fromDate = timeDiff.TotalMilliseconds.ToString("####");
            string toDate = timeDiff.TotalMilliseconds.ToString("####");
            string url = baseUrl + "playerGames?username=" + GameController.Instance.userName + "&fromDate=" + fromDate +
                         "&toDate=" + toDate;
            // The request starts when the WWW is constructed; loadData polls isDone every frame
            // rather than blocking.
            WWW www = new WWW(url);
            StartCoroutine(loadData(www));
        }

        /// <summary>
        /// Reads the body only once the request is done; otherwise it returns "not loaded", which
        /// the JSON parser rejects.
        /// </summary>
        string jsonDataParse(WWW url)
        {
            if (url.isDone)
            {
                return url.text;
            }
            else
                return ("not loaded");
        }


        IEnumerator loadData(WWW url)
        {
            while (!url.isDone)
                yield return null;

            data = jsonDataParse(url);
            Debug.Log(url.url);
            JsonData jsone;
            // A body that isn't valid JSON is logged and treated as no data.
            try
            {
                jsone = JsonMapper.ToObject(data);
            }
            catch (Exception e)
            {
                Debug.Log(e.Message);
                jsone = null;
            }

            // Re-enables both buttons that the caller disabled; the totals on screen are left as
            // they were.
            if (jsone == null || !jsone.IsArray)
            {
                reportViewBtn.interactable = true;
                GetComponentInParent<InfoPanel_RT5>().reportBtn.interactable = true;
                yield break;
            }
            string gameID = string.Empty;
            gameSummary.Clear();
            // Expects a top-level array. Element 0 holds full entries with ticket and bet details,
            // element 1 holds entries without them, and later elements are ignored. An empty array
            // leaves the shown totals unchanged, since PopulateGameHistory is never reached.
            for (int i = 0; i < jsone.Count; i++)
            {
                if (i == 0)
                {
                    for (int j = 0; j < jsone[i].Count; j++)
                    {
                        // Each cast throws if the field is missing or holds another JSON type.
                        // These lines are outside the try, so such an error ends the coroutine.
                        int pCs = (int) jsone[i][j]["playedChips"];
                        int wCs = (int) jsone[i][j]["winChips"];
                        int gameIdd = (int) jsone[i][j]["gameId"];
                        int PSV = (int) jsone[i][j]["bonusSpinVal"];
                        string LN = (string) jsone[i][j]["luckyNo"];
                        string gameName = (string) jsone[i][j]["gameName"];
                        string deviceType = (string) jsone[i][j]["deviceType"];

                        gameID = gameIdd.ToString();

                        var comm = (double) jsone[i][j]["stokezPoints"];

                        string agentName = (string) jsone[i][j]["agent"];

                        // For the listed games, a two-letter code is inserted at the midpoint of
                        // the decimal game ID, rounding down. For example, 12345 splits into "12"
                        // and "345", giving "12TC345". Other game names keep the plain number.
                        switch (gameName)
                        {
                            case "Play Jeeto":
                            case "Khelo Jeeto":
                            case "Play Smart":
                                int len = gameID.Length / 2;
                                string len1 = gameID.Substring(0, len);
                                string len2 = gameID.Substring(len, gameID.Length - len);
                                gameID = len1 + "TC" + len2;
                                break;
                            case "Double Chance":
                                len = gameID.Length / 2;
                                len1 = gameID.Substring(0, len);
                                len2 = gameID.Substring(len, gameID.Length - len);
                                gameID = len1 + "DC" + len2;
                                break;
                            case "Spin2win":
                                len = gameID.Length / 2;
                                len1 = gameID.Substring(0, len);
                                len2 = gameID.Substring(len, gameID.Length - len);
                                gameID = len1 + "SW" + len2;
                                break;
                            case "Lucky Win":
                                len = gameID.Length / 2;
                                len1 = gameID.Substring(0, len);
                                len2 = gameID.Substring(len, gameID.Length - len);
                                gameID = len1 + "LW" + len2;
                                break;
                        }


                        int tId = (int) jsone[i][j]["ticketId"];
                        bool claimedd = (bool) jsone[i][j]["claimed"];
                        string drawTime = (string) jsone[i][j]["spinTime"];
                        string ticketTime = (string) jsone[i][j]["ticketTime"];
                        bool canceled = (bool) jsone[i][j]["cancelled"];


                        List<GameUtil.Bets> betsOne = new List<GameUtil.Bets>();
                        List<GameUtil.Bets> betsTwo = new List<GameUtil.Bets>();
                        List<GameUtil.Bets> betsFour = new List<GameUtil.Bets>();
                        for (int k = 0; k < jsone[i][j]["bets"].Count; k++)
                        {
                            string sNo = (string) jsone[i][j]["bets"][k]["seatNo"];
                            int chip = (int) jsone[i][j]["bets"][k]["chips"];
                            double prize = (double) jsone[i][j]["bets"][k]["prize"];
                            GameUtil.Bets item = new GameUtil.Bets(sNo, chip, prize);
                            // Bets are grouped by the length of seatNo (one, two or three
                            // characters); any other length is dropped.
                            if (sNo.Length == 1)
                                betsOne.Add(item);
                            else if (sNo.Length == 2)
                                betsTwo.Add(item);
                            else if (sNo.Length == 3)
                                betsFour.Add(item);
                        }

                        // Sort reorders each list in place, so its return value is not needed.
                        Sort(betsOne);
                        Sort(betsTwo);
                        Sort(betsFour);

                        GameSummaryC s = new GameSummaryC(gameName, deviceType, gameID, pCs, wCs, claimedd, tId,
                            betsOne, betsTwo, betsFour, LN, PSV, drawTime, ticketTime, canceled, comm);
                        gameSummary.Add(s);
                    }
                }
                else if (i == 1)
                {
                    for (int j = 0; j < jsone[i].Count; j++)
                    {
                        int pCs = (int) jsone[i][j]["playedChips"];
                        int wCs = (int) jsone[i][j]["winChips"];
                        int gameIdd = (int) jsone[i][j]["gameId"];
                        int PS = (int) jsone[i][j]["bonusSpinVal"];
                        string LN = (string) jsone[i][j]["luckyNo"];
                        string gameName = (string) jsone[i][j]["gameName"];
                        string deviceType = (string) jsone[i][j]["deviceType"];

                        gameID = gameIdd.ToString();
                        var comm = (double) jsone[i][j]["stokezPoints"];

                        switch (gameName)
                        {
                            case "Play Jeeto":
                            case "Khelo Jeeto":
                            case "Play Smart":
                                int len = gameID.Length / 2;
                                string len1 = gameID.Substring(0, len);
                                string len2 = gameID.Substring(len, gameID.Length - len);
                                gameID = len1 + "TC" + len2;
                                break;
                            case "Double Chance":
                                len = gameID.Length / 2;
                                len1 = gameID.Substring(0, len);
                                len2 = gameID.Substring(len, gameID.Length - len);
                                gameID = len1 + "DC" + len2;
                                break;
                            case "Spin2win":
                                len = gameID.Length / 2;
                                len1 = gameID.Substring(0, len);
                                len2 = gameID.Substring(len, gameID.Length - len);
                                gameID = len1 + "SW" + len2;
                                break;
                            case "Lucky Win":
                                len = gameID.Length / 2;
                                len1 = gameID.Substring(0, len);
                                len2 = gameID.Substring(len, gameID.Length - len);
                                gameID = len1 + "LW" + len2;
                                break;
                        }


                        // Entries in element 1 carry no ticket data, so fixed values are used:
                        // ticket 1, claimed, not cancelled, empty bet lists. Because they are
                        // marked claimed, their win chips count toward the claim total.
                        int tId = 1;
                        bool claimedd = true;
                        string drawTime = "spinTime";
                        string ticketTime = "ticketTime";
                        bool canceled = false;


                        List<GameUtil.Bets> betsOne = new List<GameUtil.Bets>();
                        List<GameUtil.Bets> betsTwo = new List<GameUtil.Bets>();
                        List<GameUtil.Bets> betsFour = new List<GameUtil.Bets>();


                        Sort(betsOne);
                        Sort(betsTwo);
                        Sort(betsFour);

                        GameSummaryC s = new GameSummaryC(gameName, deviceType, gameID, pCs, wCs, claimedd, tId,
                            betsOne, betsTwo, betsFour, LN, PS, drawTime, ticketTime, canceled, comm);
                        gameSummary.Add(s);
                    }
                }

                // Runs after each outer element, so the totals are recomputed over everything
                // parsed so far, and the last call reflects the whole response.
                PopulateGameHistory(gameSummary);
            }
            // The parent's report button is re-enabled inside PopulateGameHistory, not here.
            reportViewBtn.interactable = true;
        }

        /// <summary>
        /// Maps 0 to 3 to the room codes that loadDataGH queries; any other index gives an empty
        /// string.
        /// </summary>
        string GameRoomName(int index)
        {
            string name = string.Empty;
            switch (index)
            {
                case 0:
                    name = "TC1";
                    break;
                case 1:
                    name = "DC1";
                    break;
                case 2:
                    name = "STW1";
                    break;
                case 3:
                    name = "JJ1";
                    break;
            }

            return name;
        }

        /// <summary>
        /// Queries the index endpoint for each of the four rooms in turn, waiting for each
        /// response. Entries get an "RT" code inserted mid-ID plus placeholder values (unclaimed,
        /// not cancelled, no commission), and are appended to gameSummary without clearing it. A
        /// parse failure here is not caught.
        /// </summary>
        IEnumerator loadDataGH()
        {
            for (int k = 0; k < 4; k++)
            {
                string urls = GameController.baseURL + "index?username=" + GameController.Instance.userName +
                              "&gameName=" + GameRoomName(k);
                Debug.Log(urls);
                WWW url = new WWW(urls);

                while (!url.isDone)
                    yield return null;

                data = jsonDataParse(url);
                JsonData jsone = JsonMapper.ToObject(data);
                Debug.Log("count : " + jsone.Count);
                for (int i = 0; i < jsone.Count; i++)
                {
                    int pCs = (int) jsone[i]["playedChips"];
                    int wCs = (int) jsone[i]["winChips"];
                    int gameIdd = (int) jsone[i]["gameId"];
                    string result = (string) jsone[i]["luckyNo"];

                    List<GameUtil.Bets> betsOne = new List<GameUtil.Bets>();
                    List<GameUtil.Bets> betsTwo = new List<GameUtil.Bets>();
                    List<GameUtil.Bets> betsFour = new List<GameUtil.Bets>();
                    string gameID = gameIdd.ToString();

                    int len = gameID.Length / 2;
                    string len1 = gameID.Substring(0, len);
                    string len2 = gameID.Substring(len, gameID.Length - len);
                    gameID = len1 + "RT" + len2;

                    GameSummaryC s = new GameSummaryC("gameName", "deviceType", gameID, pCs, wCs, false, 0, betsOne,
                        betsTwo, betsFour, "LN", 1, "drawTime", "ticketTime", false, 0);
                    gameSummary.Add(s);
                }
            }

            PopulateGameHistory(gameSummary);
            reportViewBtn.interactable = true;
        }

        /// <summary>
        /// Cancelled entries are skipped entirely. The rest add their played chips, win chips and
        /// commission, and their win chips are also split into claimed and unclaimed.
        /// </summary>
        private void PopulateGameHistory(List<GameSummaryC> gameHistoryList)
        {
            playTotal = 0.00;
            wonTotal = 0.00;
            endPTotal = 0.00;
            commiTotal = 0;
            totalClaim = 0.00;
            totalUnclaim = 0.00;
            totalNtp = 0.00;
            totalNtpPer = 0.00;
            GameController ctrl = GameController.Instance;
            foreach (GameSummaryC sc in gameHistoryList)
            {
                if (!sc.cancelled)
                {
                    playTotal += sc.playedChips;
                    wonTotal += sc.winChips;
                    commiTotal += sc.stockzPoint;
                    if (sc.claimed)
                    {
                        totalClaim += sc.winChips;
                    }
                    else
                    {
                        totalUnclaim += sc.winChips;
                    }
                }
            }

            // Only claimed wins are subtracted. Example: 1000 played, 300 claimed and 50
            // commission give an end point of 700, a net of 650 and a net percentage of 65.00.
            endPTotal = (playTotal) - (totalClaim);
            totalNtp = endPTotal - commiTotal;
            // With nothing played, this divides by zero in double arithmetic, giving NaN or an
            // infinity rather than an exception.
            totalNtpPer = (totalNtp * 100) / (playTotal);
            this.userName.text = ctrl.userName;
            // "F" prints fixed-point with the culture's default number of decimals.
            bet.text = (playTotal).ToString("F");
            win.text = (wonTotal).ToString("F");
            endPoint.text = (endPTotal).ToString("F");
            commi.text = (commiTotal).ToString("F");
            claim.text = (totalClaim).ToString("F");
            unclaim.text = (totalUnclaim).ToString("F");
            ntp.text = (totalNtp).ToString("F");
            ntpPer.text = (totalNtpPer).ToString("F");
            GetComponentInParent<InfoPanel_RT5>().reportBtn.interactable = true;
        }

        public void OnViewReultPresed()
        {
            reportViewBtn.interactable = false;
            string baseUrl = GameController.baseURL;
            // Hides the first child of each calendar before reading the chosen dates.
            gameHistory0.transform.GetChild(0).gameObject.SetActive(false);
            gameHistory1.transform.GetChild(0).gameObject.SetActive(false);
            // The dates are sent in whatever form ToString gives for CalendarController's date;
            // loadData clears gameSummary before refilling it.
            string fromDate = (gameHistory0.date).ToString();
            string toDate = (gameHistory1.date).ToString();
            string url = baseUrl + "playerGames?username=" + GameController.Instance.userName + "&fromDate=" + fromDate +
                         "&toDate=" + toDate;
            WWW www = new WWW(url);
            StartCoroutine(loadData(www));
        }

        /// <summary>
        /// Only builds the text into reportData from the stored totals. Amounts use default double
        /// formatting, not the "F" format of the on-screen fields, and nothing is printed or
        /// displayed here.
        /// </summary>
        public void PrintReport()
        {
            dateF = gameHistory0.dateM;
            dateT = gameHistory1.dateM;

                reportData = "      RETAILER SALE REPORT\n" +
                             "Retailer Name : " + GameController.Instance.userName + "\n" +
                             "From Date : " + dateF + "\n" +
                             "To Date : " + dateT + "\n" +
                             "Sale Point : " + playTotal + "\n" +
                             "Win Point : " + wonTotal + "\n" +
                             "Claim Point : " + totalClaim + "\n" +
                             "Commi Point : " + commiTotal + "\n" +
                             "NTP Point : " + totalNtp + "\n" +
                             "\n";
        }

        /// <summary>
        /// Bubble sort in place by the numeric value of seatNo, ascending. Equal values never swap,
        /// so their order is kept. Example: "12", "3", "7" becomes "3", "7", "12". Returns the same
        /// list.
        /// </summary>
        public List<GameUtil.Bets> Sort(List<GameUtil.Bets> list)
        {
            int n = list.Count;
            // Pass i leaves the i largest items at the end, so each inner loop stops i short of n;
            // the last pass does no comparisons.
            for (int i = 1; i <= n; i++)
            {
                for (int j = 0; j < n - i; j++)
                {
                    if (ParseStrin(list[j].seatNo) > ParseStrin(list[j + 1].seatNo))
                    {
                        GameUtil.Bets temp = list[j];
                        list[j] = list[j + 1];
                        list[j + 1] = temp;
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// Returns 0 when the text isn't an integer, so such seats sort before seat 1.
        /// </summary>
        int ParseStrin(string data)
        {
            int parseVariable = 0;

            Int32.TryParse(data, out parseVariable);

            return parseVariable;
        }
    }
}
