/*
 * Loads a player's game records from the server, turns each one into a GameSummaryC with a tagged
 * game ID and sorted bets, and writes the report totals to the UI texts. OnReportPressed (today
 * only) and OnViewReultPresed (the two calendar dates) both build a playerGames URL and hand the
 * request to the loadData coroutine. loadData parses the JSON, fills gameSummary and calls
 * PopulateGameHistory. loadDataGH is a second loader that walks four game-room names and appends
 * their records to the same list. The report button is disabled when a request starts and
 * re-enabled when loading ends, and PrintReport reads the totals that PopulateGameHistory last
 * wrote.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using Aptitude;
using SFSLitJson;

namespace RT3
{
    public class Report_RT3 : MonoBehaviour
    {
        /// <summary>
        /// gameHistory0 supplies the from date and gameHistory1 the to date, both for the request
        /// URL (date) and for the printed report (dateM).
        /// </summary>
        [Header("Calenders")]
        public CalendarController gameHistory0; 
        public CalendarController gameHistory1;
        [Space]
        public Button reportViewBtn;
        /// <summary>
        /// Raw text of the last response, written by both loadData and loadDataGH before it is
        /// parsed.
        /// </summary>
        string data = null;
        /// <summary>
        /// Report totals. PopulateGameHistory zeroes them and refills them from the whole list on
        /// each call, and PrintReport reads whatever that call last left here.
        /// </summary>
        double playTotal = 0;
        double wonTotal = 0;
        double endPTotal = 0;
        double totalClaim = 0;
        double totalUnclaim = 0;
        public Text date,userName, bet, win, endPoint, commi,claim,unclaim,ntp,ntpPer;
        /// <summary>
        /// Entries from the latest load. loadData clears this before parsing, so its totals cover
        /// only that response; loadDataGH appends without clearing.
        /// </summary>
        public List<GameSummaryC> gameSummary = new List<GameSummaryC>();
        public string dateF, dateT;
        double commiTotal = 0, totalNtp = 0, totalNtpPer = 0;

        string reportData;

        public void OnReportPressed()
        {
            // Both calendars are reset here, but the request below uses today's date computed in
            // code, not the calendars.
            gameHistory0.Reset();
            gameHistory1.Reset();
            // Stays off while the request runs; loadData turns it back on when it returns.
            reportViewBtn.interactable = false;
            gameObject.SetActive(true);
            gameSummary.Clear();
            string url = GameController.baseURL;

            // The value sent is local midnight of today as milliseconds since the 1970 origin; the
            // time of day is dropped because actual is built from year, month and day only.
            DateTime origen = new DateTime(1970, 1, 1);
            DateTime actual = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
            TimeSpan time = actual - origen;
            // The "####" format prints the value as a whole number without separators, e.g.
            // midnight one day after the origin gives 86400000. fromDate and toDate are equal, so
            // the range is that single day.
            string fromDate = time.TotalMilliseconds.ToString("####");
            string toDate = time.TotalMilliseconds.ToString("####");

            // Same endpoint and parameters as OnViewReultPresed; only the date values differ.
            string urls = url + "playerGames?username=" + GameController.Instance.userName + "&fromDate=" + fromDate + "&toDate=" + toDate;
            WWW www1 = new WWW(urls);
            StartCoroutine(loadData(www1));
        }
        /// <summary>
        /// Returns the response body, or the text "not loaded" if the request hasn't finished. Both
        /// callers only call it after isDone, so they always get the body.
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
        /// Polls the request once per frame, then parses the body as a JSON array. Its element 0
        /// holds full ticket records and its element 1 holds records without ticket details.
        /// </summary>
        IEnumerator loadData(WWW url)
        {
            while (!url.isDone)
            {
                yield return null;
            }
            // On a request error the totals and labels are not touched, so they keep their
            // previous values.
            if (!string.IsNullOrEmpty(url.error))
            {
                Debug.Log(url.error);
                reportViewBtn.interactable = true;
                yield break;
            }
            data = jsonDataParse(url);
            Debug.Log(url.url);
            JsonData data1 = JsonMapper.ToObject(data);
            string gameID = string.Empty;
            int pCs, wCs, gameIdd, PSV, tId;
            string LN, gameName, deviceType, drawTime, ticketTime;
            double comm;
            bool claimedd, canceled;
            // Cleared again here because OnViewReultPresed, unlike OnReportPressed, doesn't clear
            // the list before requesting.
            gameSummary.Clear();
            // Elements past index 1 add nothing but still trigger PopulateGameHistory. Because
            // that call sits inside this loop, the totals are recomputed after each element, and
            // the last pass covers both arrays.
            for (int a = 0; a < data1.Count; a++)
            {
                if (a == 0)
                {
                    // Each record in element 0 carries full ticket data: ticket ID, claim and
                    // cancel flags, times and the individual bets.
                    for (int p = 0; p < data1[0].Count; p++)
                    {
                        pCs = (int)data1[0][p]["playedChips"];
                        wCs = (int)data1[0][p]["winChips"];
                        gameIdd = (int)data1[0][p]["gameId"];
                        PSV = (int)data1[0][p]["bonusSpinVal"];
                        LN = (string)data1[0][p]["luckyNo"];
                        gameName = (string)data1[0][p]["gameName"];
                        deviceType = (string)data1[0][p]["deviceType"];
                        // gameID starts as the plain number and is tagged below by game name;
                        // names that aren't listed keep the plain number.
                        gameID = gameIdd.ToString();
                        comm = (double)data1[0][p]["stokezPoints"];
                        string agentName = (string)data1[0][p]["agent"];
                        if (gameName != null)
                        {
                            // Each case splits the ID at half its length, rounded down, and
                            // inserts a two-letter tag. E.g. gameId 12345 with "Double Chance"
                            // gives middle 2 and "12DC345". Three names share the "TC" tag.
                            switch (gameName)
                            {
                                case "Play Jeeto":
                                case "Khelo Jeeto":
                                case "Play Smart":
                                    {
                                        int middle1 = gameID.Length / 2;
                                        string first1 = gameID.Substring(0, middle1);
                                        string second1 = gameID.Substring(middle1, gameID.Length - middle1);
                                        gameID = first1 + "TC" + second1;
                                    }
                                    break;
                                case "Double Chance":
                                    {
                                        int middle2 = gameID.Length / 2;
                                        string first2 = gameID.Substring(0, middle2);
                                        string second2 = gameID.Substring(middle2, gameID.Length - middle2);
                                        gameID = first2 + "DC" + second2;
                                    }
                                    break;
                                case "Spin2win":
                                    {
                                        int middle3 = gameID.Length / 2;
                                        string first3 = gameID.Substring(0, middle3);
                                        string second3 = gameID.Substring(middle3, gameID.Length - middle3);
                                        gameID = first3 + "SW" + second3;
                                    }
                                    break;
                                case "Lucky Win":
                                    {
                                        int middle4 = gameID.Length / 2;
                                        string first4 = gameID.Substring(0, middle4);
                                        string second4 = gameID.Substring(middle4, gameID.Length - middle4);
                                        gameID = first4 + "LW" + second4;
                                    }
                                    break;
                            }
                        }

                        // These ticket fields are read only for element 0; element 1 records get
                        // fixed values instead.
                        tId = (int)data1[0][p]["ticketId"];
                        claimedd = (bool)data1[0][p]["claimed"];
                        drawTime = (string)data1[0][p]["spinTime"];
                        ticketTime = (string)data1[0][p]["ticketTime"];
                        canceled = (bool)data1[0][p]["cancelled"];

                        List<GameUtil.Bets> normalBets, splitBets, cornerBets;
                      
                            normalBets = new List<GameUtil.Bets>();
                            splitBets = new List<GameUtil.Bets>();
                            cornerBets = new List<GameUtil.Bets>();
                            // Bets are grouped by the length of seatNo: one character goes to
                            // normalBets, two to splitBets and three to cornerBets. Any other
                            // length is read but dropped.
                            for (int j = 0; j < data1[0][p]["bets"].Count; j++)
                            {
                                string sNo = (string)data1[0][p]["bets"][j]["seatNo"];
                                int spCs = (int)data1[0][p]["bets"][j]["chips"];
                                double spPrize = (double)data1[0][p]["bets"][j]["prize"];

                                var bb = new GameUtil.Bets(sNo, spCs, spPrize);
                                if (sNo.Length == 1)
                                {
                                normalBets.Add(bb);
                            }
                            else if (sNo.Length == 2)
                            {
                                splitBets.Add(bb);
                            }
                            else if (sNo.Length == 3)
                            {
                                cornerBets.Add(bb);
                            }
                        }
                        // Each group is ordered by the numeric value of its seat number; see Sort.
                        normalBets = Sort(normalBets);
                            splitBets = Sort(splitBets);
                            cornerBets = Sort(cornerBets);
                       

                        // Several adjacent arguments share a type (pCs and wCs, drawTime and
                        // ticketTime), so this order must stay in step with the constructor.
                        GameSummaryC gsummary = new GameSummaryC(gameName, deviceType, gameID, pCs, wCs, claimedd, tId, normalBets,splitBets,cornerBets, LN,
                            PSV, drawTime, ticketTime, canceled, comm);
                        gameSummary.Add(gsummary);
                    }


                }

                else if (a == 1)
                {
                    // Element 1 records have the same game fields and the same ID tagging, but no
                    // ticket details.
                    for (int p = 0; p < data1[1].Count; p++)
                    {
                        pCs = (int)data1[1][p]["playedChips"];
                        wCs = (int)data1[1][p]["winChips"];
                        gameIdd = (int)data1[1][p]["gameId"];
                        PSV = (int)data1[1][p]["bonusSpinVal"];
                        LN = (string)data1[1][p]["luckyNo"];
                        gameName = (string)data1[1][p]["gameName"];
                        deviceType = (string)data1[1][p]["deviceType"];
                        gameID = gameIdd.ToString();
                        comm = (double)data1[1][p]["stokezPoints"];

                        if (gameName != null)
                        {
                            switch (gameName)
                            {
                                case "Play Jeeto":
                                case "Khelo Jeeto":
                                case "Play Smart":
                                    {
                                        int middle1 = gameID.Length / 2;
                                        string first1 = gameID.Substring(0, middle1);
                                        string second1 = gameID.Substring(middle1, gameID.Length - middle1);
                                        gameID = first1 + "TC" + second1;
                                    }
                                    break;
                                case "Double Chance":
                                    {
                                        int middle2 = gameID.Length / 2;
                                        string first2 = gameID.Substring(0, middle2);
                                        string second2 = gameID.Substring(middle2, gameID.Length - middle2);
                                        gameID = first2 + "DC" + second2;
                                    }
                                    break;
                                case "Spin2win":
                                    {
                                        int middle3 = gameID.Length / 2;
                                        string first3 = gameID.Substring(0, middle3);
                                        string second3 = gameID.Substring(middle3, gameID.Length - middle3);
                                        gameID = first3 + "SW" + second3;
                                    }
                                    break;
                                case "Lucky Win":
                                    {
                                        int middle4 = gameID.Length / 2;
                                        string first4 = gameID.Substring(0, middle4);
                                        string second4 = gameID.Substring(middle4, gameID.Length - middle4);
                                        gameID = first4 + "LW" + second4;
                                    }
                                    break;
                            }
                        }

                        // These records get ticketId 1, claimed true, cancelled false, literal
                        // time strings and empty bet lists. Because they are never cancelled they
                        // always enter the totals, and their wins always count as claimed.
                        tId = 1;
                        claimedd = true; drawTime = "spinTime"; ticketTime = "ticketTime"; canceled = false;
                        List<GameUtil.Bets> normalBets, splitBets, cornerBets;
                        normalBets = new List<GameUtil.Bets>();
                        splitBets = new List<GameUtil.Bets>();
                        cornerBets = new List<GameUtil.Bets>();
                        normalBets = Sort(normalBets);
                        splitBets = Sort(splitBets);
                        cornerBets = Sort(cornerBets);

                        GameSummaryC gsummary = new GameSummaryC(gameName, deviceType, gameID, pCs, wCs, claimedd, tId, normalBets, splitBets, cornerBets, LN,
                            PSV,drawTime, ticketTime, canceled, comm);
                    
                        gameSummary.Add(gsummary);
                    }
                }

                PopulateGameHistory(gameSummary);
            }
            // Re-enabled here on success or above on a request error; if parsing throws, the button stays disabled.
            reportViewBtn.interactable = true;
        }

        /// <summary>
        /// Maps 0 to 3 to the room codes that loadDataGH requests; any other index gives an empty
        /// string.
        /// </summary>
        string GameRoomName(int index)
        {
            string s = string.Empty;
            switch (index)
            {
                case 0:
                    s = "TC1";
                    break;
                case 1:
                    s = "DC1";
                    break;
                case 2:
                    s = "STW1";
                    break;
                case 3:
                    s = "JJ1";
                    break;
            }
            return s;
        }

        /// <summary>
        /// Requests four rooms one after another, each waiting for the previous one to finish.
        /// Every returned record is appended to gameSummary without clearing it, so entries already
        /// in the list are counted too.
        /// </summary>
        IEnumerator loadDataGH()
        {
            for (int i = 0; i < 4; i++)
            {
                string urls = GameController.baseURL + "index?username=" + GameController.Instance.userName + "&gameName=" + GameRoomName(i);
                Debug.Log(urls);
                WWW www1 = new WWW(urls);
                while (!www1.isDone)
                {
                    yield return null;
                }
                data = jsonDataParse(www1);
                JsonData data1 = JsonMapper.ToObject(data);
                Debug.Log("count : " + data1.Count);
                // Here the response is a flat array with only chips, ID and lucky number per
                // record. IDs get the "RT" tag, e.g. 2468 becomes "24RT68".
                for (int a = 0; a < data1.Count; a++)
                {
                    int pCs = (int)data1[a]["playedChips"];
                    int wCs = (int)data1[a]["winChips"];
                    int gameIdd = (int)data1[a]["gameId"];
                    string result = (string)data1[a]["luckyNo"];

                    List<GameUtil.Bets> normalBets, splitBets, cornerBets;
                    normalBets = new List<GameUtil.Bets>();
                    splitBets = new List<GameUtil.Bets>();
                    cornerBets = new List<GameUtil.Bets>();
                    string gameID = gameIdd.ToString();
                    int middle1 = gameID.Length / 2;
                    string first1 = gameID.Substring(0, middle1);
                    string second1 = gameID.Substring(middle1, gameID.Length - middle1);
                    gameID = first1 + "RT" + second1;
                    // Passed with claimed and cancelled both false, so every record here adds its
                    // wins to totalUnclaim.
                    GameSummaryC gsummary = new GameSummaryC("gameName", "deviceType", gameID, pCs, wCs, false, 0, normalBets, splitBets,
                        cornerBets, "LN", 1,
                        "drawTime", "ticketTime", false, 0);
                    gameSummary.Add(gsummary);
                }
            }
            // Totals are computed once, after all four rooms have loaded.
            PopulateGameHistory(gameSummary);
            reportViewBtn.interactable = true;

        }

        /// <summary>
        /// Only non-cancelled entries count. Wins go to totalClaim or totalUnclaim by the claimed
        /// flag. endPTotal is played minus claimed, NTP is that minus commission, and the
        /// percentage is NTP over played. E.g. played 100, won 40 of which 30 were claimed,
        /// commission 5: end 70, NTP 65, 65%.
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
            var gameD = GameController.Instance;
            foreach (GameSummaryC summary in gameHistoryList)
            {
                if (!summary.cancelled)
                {
                    playTotal += (double)summary.playedChips;
                    wonTotal += (double)summary.winChips;
                    commiTotal += (double)summary.stockzPoint;

                    if (summary.claimed)
                    {
                        totalClaim += (double)summary.winChips;
                    }
                    else
                    {
                        totalUnclaim += (double)summary.winChips;
                    }
                }
            }
            endPTotal = playTotal - totalClaim;

            totalNtp = endPTotal - commiTotal;

            totalNtpPer = (totalNtp * 100) / playTotal; 
            // The name shown comes from GameController, not from the response.
            userName.text = gameD.userName;
            // "F" prints fixed-point with the current culture's default decimal count.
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
        /// Same request as OnReportPressed but with the date strings the two calendars hold, passed
        /// unchanged. The calendars are not reset here, and gameSummary is cleared later inside
        /// loadData.
        /// </summary>
        public void OnViewReultPresed()
        {
            
            reportViewBtn.interactable = false;
            string url = GameController.baseURL;
            gameHistory0.transform.GetChild(0).gameObject.SetActive(false);
            gameHistory1.transform.GetChild(0).gameObject.SetActive(false);
            string t0 = gameHistory0.date;
            string t1 = gameHistory1.date;

            string urls = url + "playerGames?username=" + GameController.Instance.userName + "&fromDate=" + t0 + "&toDate=" + t1;
            WWW www1 = new WWW(urls);
            StartCoroutine(loadData(www1));
        }

        /// <summary>
        /// Uses the calendars' display dates (dateM) and the totals from the last
        /// PopulateGameHistory run. The numbers are concatenated with default formatting, not the
        /// "F" format used on screen, and the text is stored in reportData.
        /// </summary>
        public void PrintReport()
        {
            dateF = gameHistory0.dateM;
            dateT = gameHistory1.dateM;

            reportData = "      RETAILER SALE REPORT" +
               "\nRetailer Name : " + GameController.Instance.userName +
               "\nFrom Date : " + dateF +
               "\nTo Date : " + dateT +
               "\nSale Point : " + playTotal +
               "\nWin Point : " + wonTotal +
               "\nClaim Point : " + totalClaim +
               "\nCommi Point : " + commiTotal +
               "\nNTP Point : " + totalNtp + "\n";
        }

        /// <summary>
        /// In-place bubble sort, ascending by ParseStrin(seatNo), that returns the same list
        /// instance. It swaps only on strictly greater, so equal values keep their order. E.g.
        /// seats 3,1,2: the first pass gives 1,3,2 and then 1,2,3, and the later passes change
        /// nothing.
        /// </summary>
        public List<GameUtil.Bets> Sort(List<GameUtil.Bets> a)
        {
            int i, j;
            GameUtil.Bets temp;

            for (i = 1; i <= a.Count; i++)
            {
                for (j = 0; j < a.Count - i; j++)
                {
                    if (ParseStrin(a[j].seatNo)  >  ParseStrin(a[j + 1].seatNo))
                    {
                        temp = a[j];
                        a[j] = a[j + 1];
                        a[j + 1] = temp;
                    }
                }
            }

            return a;
        }
        /// <summary>
        /// TryParse leaves the out value at 0 when it fails, so non-numeric seats count as 0 and
        /// sort first.
        /// </summary>
        int ParseStrin(string data)
        {
            int.TryParse(data, out int i);
            return i;
        }
    }
}
