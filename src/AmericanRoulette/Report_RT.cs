/*
 * Fetches a player's game records for a date range from the server, turns each JSON record into a
 * GameSummaryC and shows sale, win, claim, commission and net totals in UI text fields.
 * OnReportPressed requests today's records and OnViewReultPresed requests the range picked in the
 * two calendars. Both start the loadData coroutine, which parses the reply into gameSummary and
 * hands it to PopulateGameHistory. The report button and the parent InfoPanel_RT report button are
 * disabled while a request runs. They are turned back on when it finishes or fails to parse.
 * PrintReport formats the last computed totals into a text block.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using SFSLitJson;
using System.Drawing;
using System.Drawing.Printing;
using Aptitude;

namespace AmericanRoulette
{
    /// <summary>
    /// Must sit under an InfoPanel_RT in the hierarchy, since several steps call
    /// GetComponentInParent&lt;InfoPanel_RT&gt;() and use its reportBtn.
    /// </summary>
    public class Report_RT : MonoBehaviour
    {
        /// <summary>
        /// gameHistory0 supplies the from date and gameHistory1 the to date, both for
        /// OnViewReultPresed and for PrintReport.
        /// </summary>
        [Header("Calenders")]
        public CalendarController gameHistory0;
        public CalendarController gameHistory1;

        [Space]
        public Button reportViewBtn;

        /// <summary>
        /// Rebuilt on each successful load; PopulateGameHistory sums over all of it.
        /// </summary>
        public List<GameSummaryC> gameSummary = new List<GameSummaryC>();        
        /// <summary>
        /// Raw reply text of the last request, kept after parsing.
        /// </summary>
        private string data;
        /// <summary>
        /// Running totals, zeroed and recomputed on every PopulateGameHistory call; PrintReport
        /// reads whatever they last held.
        /// </summary>
        private double playTotal, wonTotal, endPTotal, totalClaim, totalUnclaim;
               
        /// <summary>
        /// Text fields that PopulateGameHistory fills with the formatted totals.
        /// </summary>
        public Text date, userName, bet, win, endPoint, commi, claim, unclaim, ntp, ntpPer;
        /// <summary>
        /// Copied from the calendars' dateM strings just before PrintReport builds its text.
        /// </summary>
        public string dateF;
        public string dateT;
        private double commiTotal;
        private double totalNtp;
        private double totalNtpPer;
        private string reportData;

        /// <summary>
        /// Requests the current day's records; both ends of the range get the same value, local
        /// midnight today.
        /// </summary>
        public void OnReportPressed()
        {
            gameHistory0.Reset();
            gameHistory1.Reset();

            // Both buttons stay disabled until loadData or PopulateGameHistory turns them back on,
            // so the user cannot start a second request while one is pending.
            reportViewBtn.interactable = false;
            gameObject.SetActive(true);
            gameSummary.Clear();
            GetComponentInParent<InfoPanel_RT>().reportBtn.interactable = false;

            string burl = GameController.baseURL;
            DateTime epochStart = new DateTime(1970, 1, 1);
            // Only year, month and day are kept, so the time of day is dropped.
            DateTime current = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
            TimeSpan timeSpan = current - epochStart;
            // The span is a whole number of days, so this is days × 86,400,000; the "####" format
            // prints the double with no decimals or separators, e.g. 2 days gives 172800000.
            string date = timeSpan.TotalMilliseconds.ToString("####");   
 
            string date2   = timeSpan.TotalMilliseconds.ToString("####");


            string url = burl + "playerGames?username=" + GameController.Instance.userName 
                + "&fromDate=" + date + "&toDate=" + date2;
            WWW www = new WWW(url);

            StartCoroutine(loadData(www));
        }

        /// <summary>
        /// Returns the reply body once the request has finished and the literal "not loaded"
        /// otherwise; loadData calls it only after waiting, and that literal would fail JSON
        /// parsing anyway.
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
        /// Waits for the request and checks it, then reads a top-level array whose element 0 holds
        /// full ticket records and element 1 holds reduced records. Any further elements match
        /// neither branch but still trigger a PopulateGameHistory call.
        /// </summary>
        private IEnumerator loadData(WWW url)
        {
            while (!url.isDone)
                yield return null;
            this.data = jsonDataParse(url);
            Debug.Log(url.url);
            JsonData data = null;
            // A reply that is not valid JSON throws here; the exception is swallowed so the check
            // below treats it as a failed load.
            try { data = JsonMapper.ToObject(this.data); }
            catch (Exception) { }
            // On a network error, unparsable text or a non-array root, both buttons are re-enabled
            // and gameSummary keeps whatever it held before.
            if (!string.IsNullOrEmpty(url.error) || data == null || !data.IsArray)
            {
                reportViewBtn.interactable = true;
                GetComponentInParent<InfoPanel_RT>().reportBtn.interactable = true;
                yield break;
            }

            // Reused across records; each record overwrites it from its own gameId before the
            // name-based tag is inserted.
            string gameID = string.Empty;
            gameSummary.Clear();
            for (int i = 0; i < data.Count; i++)
            {
                if (i == 0)
                {
                    for (int j = 0; j < data[i].Count; j++)
                    {

                        int playedChips = (int)data[i][j]["playedChips"];
                        int winChips = (int)data[i][j]["winChips"];
                        int gameid = (int)data[i][j]["gameId"];
                        int bonusSpinVal = (int)data[i][j]["bonusSpinVal"];
                        string luckyNo = (string)data[i][j]["luckyNo"];
                        string gameName = (string)data[i][j]["gameName"];
                        string deviceType = (string)data[i][j]["deviceType"];
                        gameID = gameid.ToString();
                        double comm = (double)data[i][j]["stokezPoints"];
                        string agentName= (string)data[i][j]["agent"];

                        // Known game names get a two-letter tag inserted in the middle of the id;
                        // any other name keeps the plain digits.
                        switch (gameName)
                        {
                            case "Play Jeeto":
                            case "Khelo Jeeto":
                            case "Play Smart":
                                // The first half is the shorter one on odd lengths: gameId 12345
                                // gives l = 2, so "12" + "TC" + "345" = "12TC345", while 123456
                                // gives "123TC456".
                                int l=gameID.Length/2;
                                string first = gameID.Substring(0, l);
                                string secon = gameID.Substring(l, gameID.Length - l);
                                gameID =first+"TC"+ secon;
                                break;
                            case "Double Chance":
                                l = gameID.Length / 2;
                                first = gameID.Substring(0, l);
                                secon = gameID.Substring(l, gameID.Length - l);
                                gameID = first + "DC" + secon;
                                break;
                            case "Spin2win":
                                l = gameID.Length / 2;
                                first = gameID.Substring(0, l);
                                secon = gameID.Substring(l, gameID.Length - l);
                                gameID = first + "SW" + secon;
                                break;
                            case "Lucky Win":
                                l = gameID.Length / 2;
                                first = gameID.Substring(0, l);
                                secon = gameID.Substring(l, gameID.Length - l);
                                gameID = first + "LW" + secon;
                                break;
                        }

                        // Ticket, claim, time and cancel data exist only in these full records;
                        // records from the second array get fixed values instead.
                        int tId = (int)data[i][j]["ticketId"];
                        bool claimedd = (bool)data[i][j]["claimed"];
                        string drawTime = (string)data[i][j]["spinTime"];
                        string ticketTime = (string)data[i][j]["ticketTime"];
                        bool canceled = (bool)data[i][j]["cancelled"];

                        // Bets are split by the length of seatNo: one character into b, two into
                        // c, three into d; any other length is read but not kept.
                        List<GameUtil.Bets> b = new List<GameUtil.Bets>();
                        List<GameUtil.Bets> d = new List<GameUtil.Bets>();
                        List<GameUtil.Bets> c = new List<GameUtil.Bets>();
                        for (int k = 0; k < data[i][j]["bets"].Count; k++)
                        {
                            string a = (string)data[i][j]["bets"][k]["seatNo"];
                            int ch = (int)data[i][j]["bets"][k]["chips"];
                            double z = (double)data[i][j]["bets"][k]["prize"];
                            GameUtil.Bets bet = new GameUtil.Bets(a, ch, z);
                            if (a.Length == 1)
                                b.Add(bet);
                            else if (a.Length == 2)
                                c.Add(bet);
                            else if (a.Length == 3)
                                d.Add(bet);
                        }
                        // Each list is ordered in place by numeric seat number before the summary
                        // takes it.
                        Sort(b);
                        Sort(c);
                        Sort(d);
                        // stokezPoints becomes the record's commission, which PopulateGameHistory
                        // later sums through stockzPoint.
                        GameSummaryC g = new GameSummaryC(gameName, deviceType, gameID, playedChips, winChips, claimedd, tId, b, c, d, luckyNo, bonusSpinVal, 
                            drawTime, ticketTime, canceled, comm);
                        gameSummary.Add(g);
                    }

                }
                else if (i == 1)
                {
                    // Records in this second array supply only chip counts, id, bonus value, lucky
                    // number, game, device and commission.
                    for (int z = 0; z < data[i].Count; z++)
                    {
                        int playedChips = (int)data[i][z]["playedChips"];
                        int winChips = (int)data[i][z]["winChips"];
                        int gameid = (int)data[i][z]["gameId"];
                        int bonusSpinVal = (int)data[i][z]["bonusSpinVal"];
                        string luckyNo = (string)data[i][z]["luckyNo"];
                        string gameName = (string)data[i][z]["gameName"];                        
                        string deviceType = (string)data[i][z]["deviceType"];
                        gameID = gameid.ToString();
                        double comm = (double)data[i][z]["stokezPoints"];
                        switch (gameName)
                        {
                            case "Play Jeeto":
                            case "Khelo Jeeto":
                            case "Play Smart":
                                int l = gameID.Length / 2;
                                string first = gameID.Substring(0, l);
                                string secon = gameID.Substring(l, gameID.Length - l);
                                gameID = first + "TC" + secon;
                                break;
                            case "Double Chance":
                                l = gameID.Length / 2;
                                first = gameID.Substring(0, l);
                                secon = gameID.Substring(l, gameID.Length - l);
                                gameID = first + "DC" + secon;
                                break;
                            case "Spin2win":
                                l = gameID.Length / 2;
                                first = gameID.Substring(0, l);
                                secon = gameID.Substring(l, gameID.Length - l);
                                gameID = first + "SW" + secon;
                                break;
                            case "Lucky Win":
                                l = gameID.Length / 2;
                                first = gameID.Substring(0, l);
                                secon = gameID.Substring(l, gameID.Length - l);
                                gameID = first + "LW" + secon;
                                break;
                        }

                        // These records are never cancelled and always count as claimed, so
                        // PopulateGameHistory adds their winChips to totalClaim; their bet lists
                        // stay empty, so the Sort calls change nothing.
                        int tId = 1;
                        bool claimed = true;
                        string drawTime = "spinTime";
                        string ticketTime = "ticketTime";
                        bool canceled = false;
                        List<GameUtil.Bets> b = new List<GameUtil.Bets>();
                        List<GameUtil.Bets> d = new List<GameUtil.Bets>();
                        List<GameUtil.Bets> c = new List<GameUtil.Bets>();
                        Sort(b);
                        Sort(d);
                        Sort(c);
                        GameSummaryC g = new GameSummaryC(gameName, deviceType, gameID, playedChips, winChips, claimed, tId, b, d, c, luckyNo, bonusSpinVal, 
                            drawTime, ticketTime, canceled, comm);
                        gameSummary.Add(g);
                    }
                }
                // Runs after each top-level element, so the totals are recomputed over everything
                // gathered so far; the last call covers every record.
                PopulateGameHistory(gameSummary);
            }
            // Re-enabled only after parsing; a cast exception ends the coroutine with
            // both buttons still disabled.
            reportViewBtn.interactable = true;
        }

        /// <summary>
        /// Maps 0 to 3 to the room codes that loadDataGH queries; any other index yields an empty
        /// string.
        /// </summary>
        private string GameRoomName(int index)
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
        /// Queries the four rooms one after another and appends their records to gameSummary, which
        /// it does not clear. Each id gets "RT" inserted at its middle, the same way loadData tags
        /// ids, and the other summary fields are fixed literals.
        /// </summary>
        private IEnumerator loadDataGH()
        {
            for (int i = 0; i < 4; i++)
            {
                string urls = GameController.baseURL + "index?username=" + GameController.Instance.userName + "&gameName=" + GameRoomName(i);
                Debug.Log(urls);
                WWW url = new WWW(urls);
                while (!url.isDone)
                    yield return null;
                this.data = jsonDataParse(url);
                JsonData data = JsonMapper.ToObject(this.data);
                Debug.Log("count : " + data.Count);
                for (int j = 0; j < data.Count; j++)
                {
                    int playedChips = (int)data[j]["playedChips"];
                    int winChips = (int)data[j]["winChips"];
                    int gameID = (int)data[j]["gameId"];
                    string luckyNo = (string)data[j]["luckyNo"];
                    List<GameUtil.Bets> b = new List<GameUtil.Bets>();
                    List<GameUtil.Bets> d = new List<GameUtil.Bets>();
                    List<GameUtil.Bets> c = new List<GameUtil.Bets>();

                    string f = gameID.ToString();
                    int l = f.Length / 2;
                    string first = f.Substring(0, l);
                    string secon = f.Substring(l, f.Length - l);
                    f = first + "RT" + secon;
                    GameSummaryC g = new GameSummaryC("gameName", "deviceType", f, playedChips, winChips, false, 0, b, d, c, "LN", 1,
                        "drawTime", "ticketTime", false, 0);
                    gameSummary.Add(g);
                }
            }
            // Totals are computed once, after all four rooms have been read.
            PopulateGameHistory(gameSummary);
            reportViewBtn.interactable = true;
        }

        /// <summary>
        /// Derives every displayed total from the records that are not cancelled and re-enables the
        /// parent report button; reportViewBtn is left to the caller.
        /// </summary>
        private void PopulateGameHistory(List<GameSummaryC> gameHistoryList)
        {
            playTotal = wonTotal = endPTotal = commiTotal = totalClaim = totalUnclaim = totalNtp = totalNtpPer = 0;
            GameController gameController = GameController.Instance;
            foreach (GameSummaryC gameRecord in gameHistoryList)
            {
                // Cancelled tickets add nothing to any total.
                if (!gameRecord.cancelled)
                {
                    playTotal += gameRecord.playedChips;
                    wonTotal += gameRecord.winChips;
                    commiTotal += gameRecord.stockzPoint;
                    // Each counted record's winChips go into exactly one of totalClaim or
                    // totalUnclaim, so the two sum to wonTotal.
                    if (gameRecord.claimed)
                    {
                        totalClaim += gameRecord.winChips;
                    }
                    else
                    {
                        totalUnclaim += gameRecord.winChips;
                    }
                }
            }
            // End point is sales minus claimed wins, and net is that minus commission. For
            // example, played 1000, claimed 300 and commission 50 give endPTotal 700, totalNtp 650
            // and totalNtpPer 65.
            endPTotal = playTotal - totalClaim;
            totalNtp = endPTotal - commiTotal;
            // With no counted records playTotal is 0, and double division yields NaN or infinity
            // here rather than throwing.
            totalNtpPer = (totalNtp * 100) / playTotal;
            userName.text = gameController.userName;
            // "F" uses the current culture's default number of decimals.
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
        /// Requests the range chosen in the two calendars, sending each calendar's date string as
        /// it stands; gameSummary is cleared only once a valid reply arrives.
        /// </summary>
        public void OnViewReultPresed()
        {
            reportViewBtn.interactable = false;
            string burl = GameController.baseURL;
            // Hides the first child of each calendar before the request is sent.
            gameHistory0.transform.GetChild(0).gameObject.SetActive(false);
            gameHistory1.transform.GetChild(0).gameObject.SetActive(false);
            string date = gameHistory0.date;
            string date2 = gameHistory1.date;
            string url = burl + "playerGames?username=" + GameController.Instance.userName + "&fromDate=" + date + "&toDate=" + date2;
            WWW www = new WWW(url);
            StartCoroutine(loadData(www));
        }

        /// <summary>
        /// Builds a plain-text report from the calendars' dateM strings and the totals of the last
        /// PopulateGameHistory run; the numbers use default double formatting, not the "F" format
        /// used on screen.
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
                 "\nNTP Point : " + totalNtp +
                 "\n";
        }

        /// <summary>
        /// Bubble sort in place by seat number, returning the same list; pass i leaves the largest
        /// remaining value at index Count - i, and equal numbers are never swapped, so their order
        /// is kept.
        /// </summary>
        public List<GameUtil.Bets> Sort(List<GameUtil.Bets> a)
        {
            GameUtil.Bets aa;

            for (int i = 1; i <= a.Count; i++)
            {
                for (int j = 0; j < a.Count - i; j++)
                {
                    // Non-numeric seat labels parse as 0 and so move to the front.
                    if (ParseStrin(a[j].seatNo) > ParseStrin(a[j + 1].seatNo))
                    {
                        aa = a[j];
                        a[j] = a[j + 1];
                        a[j + 1] = aa;
                    }
                }
            }
            return a;
        }

        /// <summary>
        /// Returns 0 when the text is not an integer, since TryParse sets its out value to 0 on
        /// failure.
        /// </summary>
        private int ParseStrin(string data)
        {
            int numInt;
            int.TryParse(data, out numInt);
            return numInt;
        }
    }
}
