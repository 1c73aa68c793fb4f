/*
 * Builds a retailer sale report for the logged-in user by fetching their games from the server,
 * parsing them into GameSummaryC records and summing the amounts into the UI text fields.
 * OnReportPressed asks for today only, and OnViewReultPresed asks for the range picked on the two
 * calendars. Both build a playerGames URL and start loadData, which waits for the response,
 * refills gameSummary and calls PopulateGameHistory. The view button is disabled while a request
 * is running and turned back on when loadData finishes or gives up. PrintReport reads the totals
 * left by the last PopulateGameHistory call, and loadDataGH is a separate loader that goes through
 * four rooms.
 */
using SFSLitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using Aptitude;
using UnityEngine;
using UnityEngine.UI;

namespace RT2
{
	public class Report_RT2 : MonoBehaviour
    {
		[Header("Calenders")]
		public CalendarController gameHistory0;
		public CalendarController gameHistory1;

		[Space]
		public Button reportViewBtn;
		/// <summary>
		/// Shared by both loaders. loadData clears it before filling, but loadDataGH only appends.
		/// </summary>
		public List<GameSummaryC> gameSummary = new List<GameSummaryC>();
		/// <summary>
		/// Raw response text of the most recent request.
		/// </summary>
		string data;
		/// <summary>
		/// These totals are reset and recomputed by every PopulateGameHistory call, and PrintReport
		/// reads whatever the last call left here.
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
		/// Set by PrintReport from the calendars' dateM strings.
		/// </summary>
		public string dateF;
		public string dateT;
		double commiTotal;
		double totalNtp;
		double totalNtpPer;
		string reportData;

		public void OnReportPressed()
		{
			// Clears both calendars so a fresh range can be picked after the today-only report is
			// shown.
			gameHistory0.Reset();
            gameHistory1.Reset();
			// Disable the view button while waiting for data
			reportViewBtn.interactable = false;
            
            this.gameObject.SetActive(true);
			gameSummary.Clear();
			string url = GameController.baseURL;
            // fromDate and toDate are both local midnight of today, counted in milliseconds from
            // the epoch start with no time-zone conversion. The "####" format writes the whole
            // number with no separators or decimals.
            DateTime start = new DateTime(1970, 1, 1);
            //DateTime to UnixTimestamp
            DateTime date = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
            TimeSpan diff3 = date - start;
            string fromDate = diff3.TotalMilliseconds.ToString("####");
            string ToDate = diff3.TotalMilliseconds.ToString("####");
            String x = url + "playerGames?username=" + GameController.Instance.userName + "&fromDate=" + fromDate + "&toDate=" + ToDate ;
			WWW www = new WWW(x);
			StartCoroutine(loadData(www));
        }

		/// <summary>
		/// Returns the response body once the request is done, otherwise the literal "not loaded".
		/// loadData calls it only after isDone is true.
		/// </summary>
		string jsonDataParse(WWW url)
		{
			if(url.isDone)
			{
				return url.text;
			}
			return "not loaded";
		}
		IEnumerator loadData(WWW url)
		{
			// Polls once per frame until the request completes.
			while (!url.isDone)
			{
				yield return null;
			}

			data = jsonDataParse(url);
			Debug.Log(url.url);
			JsonData jsonData = null;
			// Gives up and re-enables the button on a request error, an empty body, a JSON parse
			// failure or a top-level value that is not an array.
			if (string.IsNullOrEmpty(url.error) && !string.IsNullOrEmpty(data))
			{
				try { jsonData = JsonMapper.ToObject(data); } catch (Exception) { jsonData = null; }
			}
			if (jsonData == null || !jsonData.IsArray)
			{
				reportViewBtn.interactable = true;
				yield break;
			}

			string gameID = string.Empty;
			gameSummary.Clear();
			// The top-level array is read by position. Element 0 holds full ticket records with
			// bets, element 1 holds records without ticket fields, and later elements add no
			// records.
			for (int r = 0; r < jsonData.Count; r++)
			{

				if (r == 0) {
					for (int i = 0; i < jsonData[r].Count; i++) {
						int pCs = (int)jsonData [r] [i] ["playedChips"];
						int wCs = (int)jsonData [r] [i] ["winChips"];
						int gameIdd = (int)jsonData [r] [i] ["gameId"];
						int PSV = (int)jsonData [r] [i] ["bonusSpinVal"];
						string LN = (string)jsonData [r] [i] ["luckyNo"];

						string gameName = (string)jsonData [r] [i] ["gameName"];
						string deviceType = (string)jsonData [r] [i] ["deviceType"];
						gameID = gameIdd.ToString ();
						double comm = (double)jsonData [r] [i] ["stokezPoints"];
						string agentName = (string)jsonData [r] [i] ["agent"];

						// Puts a two-letter game code into the middle of the numeric id, with the
						// odd digit going to the second half. For example, gameId 12345 from
						// "Double Chance" becomes "12" + "DC" + "345" = "12DC345". Any other game
						// name leaves the bare number.
						switch (gameName) {
						case "Play Jeeto":
						case "Khelo Jeeto":
						case "Play Smart":
							int length = gameID.Length / 2;
							string first = gameID.Substring (0, length);
							string second = gameID.Substring (length, gameID.Length - length);
							gameID = first + "TC" + second;
							break;
						case "Double Chance":
							length = gameID.Length / 2;
							first = gameID.Substring (0, length);
							second = gameID.Substring (length, gameID.Length - length);
							gameID = first + "DC" + second;
							break;
						case "Spin2win":
							length = gameID.Length / 2;
							first = gameID.Substring (0, length);
							second = gameID.Substring (length, gameID.Length - length);
							gameID = first + "SW" + second;
							break;
						case "Lucky Win":
							length = gameID.Length / 2;
							first = gameID.Substring (0, length);
							second = gameID.Substring (length, gameID.Length - length);
							gameID = first + "LW" + second;
							break;
						}



						int tId = (int)jsonData [r] [i] ["ticketId"];
						bool claimedd = (bool)jsonData [r] [i] ["claimed"];
						string drawTime = (string)jsonData [r] [i] ["spinTime"];
						string ticketTime = (string)jsonData [r] [i] ["ticketTime"];
						bool canceled = (bool)jsonData [r] [i] ["cancelled"];

						List<GameUtil.Bets> gameBetL = new List<GameUtil.Bets> ();
						List<GameUtil.Bets> gameBetM = new List<GameUtil.Bets> ();
						List<GameUtil.Bets> gameBetS = new List<GameUtil.Bets> ();

						// Bets are grouped by seat-number length: 1, 2 and 3 characters go to the
						// L, M and S lists. Seats of any other length are dropped.
						for (int k = 0; k < jsonData [r] [i] ["bets"].Count; k++) {
							string seatNo = (string)jsonData [r] [i] ["bets"] [k] ["seatNo"];
							int chips = (int)jsonData [r] [i] ["bets"] [k] ["chips"];
							double prize = (double)jsonData [r] [i] ["bets"] [k] ["prize"];

							GameUtil.Bets bet = new GameUtil.Bets (seatNo, chips, prize); 

							if (seatNo.Length == 1) {
								gameBetL.Add (bet);
							} else if (seatNo.Length == 2) {
								gameBetM.Add (bet);
							} else if (seatNo.Length == 3) {
								gameBetS.Add (bet);
							}
						}

						// Each list is sorted in place by numeric seat value.
						Sort (gameBetL);
						Sort (gameBetM);
						Sort (gameBetS);

						GameSummaryC gs = new GameSummaryC (gameName, deviceType ,gameID, pCs, wCs, claimedd, tId, gameBetL, gameBetM, gameBetS, LN, PSV, drawTime, ticketTime, canceled , comm);
						gameSummary.Add (gs);
					}
				} else if (r == 1) {
					for (int i = 0; i < jsonData [r].Count; i++) {
						int pCs = (int)jsonData [r] [i] ["playedChips"];
						int wCs = (int)jsonData [r] [i] ["winChips"];
						int gameIdd = (int)jsonData [r] [i] ["gameId"];
						int PSV = (int)jsonData [r] [i] ["bonusSpinVal"];
						string LN = (string)jsonData [r] [i] ["luckyNo"];

						string gameName = (string)jsonData [r] [i] ["gameName"];
						string deviceType = (string)jsonData [r] [i] ["deviceType"];
						gameID = gameIdd.ToString ();
						double comm = (double)jsonData [r] [i] ["stokezPoints"];

						switch (gameName) {
						case "Play Jeeto":
						case "Khelo Jeeto":
						case "Play Smart":
							int length = gameID.Length / 2;
							string first = gameID.Substring (0, length);
							string second = gameID.Substring (length, gameID.Length - length);
							gameID = first + "TC" + second;
							break;
						case "Double Chance":
							length = gameID.Length / 2;
							first = gameID.Substring (0, length);
							second = gameID.Substring (length, gameID.Length - length);
							gameID = first + "DC" + second;
							break;
						case "Spin2win":
							length = gameID.Length / 2;
							first = gameID.Substring (0, length);
							second = gameID.Substring (length, gameID.Length - length);
							gameID = first + "SW" + second;
							break;
						case "Lucky Win":
							length = gameID.Length / 2;
							first = gameID.Substring (0, length);
							second = gameID.Substring (length, gameID.Length - length);
							gameID = first + "LW" + second;
							break;
						}
							
						// Records in element 1 get fixed ticket values. Because claimed is true
						// and cancelled is false, their winChips count toward totalClaim in
						// PopulateGameHistory.
						int tId = 1;
						bool claimedd = true;
						string drawTime = "spinTime";
						string ticketTime = "ticketTime";
						bool canceled = false;

						List<GameUtil.Bets> gameBetL = new List<GameUtil.Bets> ();
						List<GameUtil.Bets> gameBetM = new List<GameUtil.Bets> ();
						List<GameUtil.Bets> gameBetS = new List<GameUtil.Bets> ();

						Sort (gameBetL);
						Sort (gameBetM);
						Sort (gameBetS);

						GameSummaryC gs = new GameSummaryC (gameName, deviceType ,gameID, pCs, wCs, claimedd, tId, gameBetL, gameBetM, gameBetS, LN, PSV, drawTime, ticketTime, canceled, comm);
						gameSummary.Add (gs);

					}
				}
				// Runs once per outer array element. Each call recomputes from the whole list, so
				// the last call covers every record.
				PopulateGameHistory (gameSummary);
			}
			reportViewBtn.interactable = true;
		}

		/// <summary>
		/// Maps room index 0–3 to the room code used in the index request. Any other index gives an
		/// empty string.
		/// </summary>
		string GameRoomName(int index){
			string room = string.Empty;
			switch (index) {
			case 0:
				room = "TC1";
				break;
			case 1:
				room = "DC1";
				break;
			case 2:
				room = "STW1";
				break;
			case 3:
				room = "JJ1";
				break;
			}

			return room;
		}

		/// <summary>
		/// Requests each of the four rooms one after another and appends their records, marking the
		/// id with "RT" in the middle. The other summary fields are fixed values, and the button is
		/// re-enabled only after all four rooms finish.
		/// </summary>
		IEnumerator loadDataGH()
		{
			for(int x =0; x <4; x++){
				string urls = GameController.baseURL + "index?username=" + GameController.Instance.userName + "&gameName=" + GameRoomName(x);
				Debug.Log(urls);
				WWW url = new WWW(urls);
				while (!url.isDone)
				{
					yield return null;
				}

				data = jsonDataParse(url);
				JsonData jsonData = JsonMapper.ToObject(data);

				Debug.Log("count : " + jsonData.Count);
				for (int i = 0; i < jsonData.Count; i++)
				{
					int pCs = (int)jsonData[i]["playedChips"];
					int wCs = (int)jsonData[i]["winChips"];
					int gameIdd = (int)jsonData[i]["gameId"];
					string result = (string)jsonData[i]["luckyNo"];

					List<GameUtil.Bets> gameBetL = new List<GameUtil.Bets>();
					List<GameUtil.Bets> gameBetM = new List<GameUtil.Bets>();
					List<GameUtil.Bets> gameBetS = new List<GameUtil.Bets>();

					string gameID = gameIdd.ToString();
					int length = gameID.Length / 2;
					string first = gameID.Substring(0, length);
					string second = gameID.Substring(length, gameID.Length - length);
					gameID = first + "RT" + second;

					GameSummaryC gs = new GameSummaryC("gameName", "deviceType", gameID, pCs, wCs, false, 0, gameBetL, gameBetM, gameBetS, "LN", 1, "drawTime", "ticketTime", false , 0.0);
					gameSummary.Add(gs);
				}
			}

			// Create the display elements for the game history
			PopulateGameHistory(gameSummary);

			//Enable the view button
			reportViewBtn.interactable = true;
		}

		// Create the display elements for the game history
		void PopulateGameHistory(List<GameSummaryC> gameHistoryList)
		{
			// Totals start at zero so that repeated calls do not add to an earlier result.
			playTotal = 0.0;
			wonTotal = 0.0;
			endPTotal = 0.0;
			commiTotal = 0.0;
			totalClaim = 0.0;
			totalUnclaim = 0.0;
			totalNtp = 0.0;
			totalNtpPer = 0.0;

			GameController gc = GameController.Instance;
            foreach (GameSummaryC gameSummary in gameHistoryList)
			{
                // Cancelled games are left out of every total. For the rest, winChips goes to the
                // claimed or the unclaimed total.
                if (gameSummary.cancelled == false)
				{
					playTotal += gameSummary.playedChips;
					wonTotal += gameSummary.winChips;
					commiTotal += gameSummary.stockzPoint;

					if (gameSummary.claimed == true)
					{
						totalClaim += gameSummary.winChips;
					}
					else
					{
						totalUnclaim += gameSummary.winChips;
					}
				}
			}
			// End points are played minus claimed wins, NTP is end points minus commission, and
			// the percentage is NTP over played. For example, played 1000, claimed 600 and
			// commission 50 give 400, then 350, then 35. With nothing played the percentage is 0
			// rather than a division by zero.
			endPTotal = playTotal - totalClaim;
			totalNtp = endPTotal - commiTotal;
			totalNtpPer = playTotal != 0.0 ? (totalNtp * 100) / playTotal : 0.0;


			userName.text = gc.userName;
			// "F" writes fixed-point numbers with the culture's default number of decimals.
			bet.text = playTotal.ToString("F"); 
			win.text = wonTotal.ToString("F");
			endPoint.text = endPTotal.ToString("F");
			commi.text = commiTotal.ToString("F");
			claim.text = totalClaim.ToString("F");
			unclaim.text = totalUnclaim.ToString("F");
			ntp.text = totalNtp.ToString("F");
			ntpPer.text = totalNtpPer.ToString("F");

		}
			
		public void OnViewReultPresed()
		{
			reportViewBtn.interactable = false;
			string url = GameController.baseURL;
			// Hides the first child of each calendar, then uses the calendars' date strings as
			// they are for the range.
			gameHistory0.transform.GetChild (0).gameObject.SetActive (false);
			gameHistory1.transform.GetChild (0).gameObject.SetActive (false);
			string d0 = gameHistory0.date;
			string d1 = gameHistory1.date;
			String x = url + "playerGames?username=" + GameController.Instance.userName + "&fromDate=" + d0 + "&toDate=" + d1;
			WWW www = new WWW(x);
			StartCoroutine(loadData(www));
		}

		/// <summary>
		/// Only builds the text into reportData. The numbers use default double formatting, unlike
		/// the "F" format on screen.
		/// </summary>
		public void PrintReport(){
			dateF = gameHistory0.dateM;
			dateT = gameHistory1.dateM;
			reportData = "      RETAILER SALE REPORT\n" +
				"Retailer Name : " + GameController.Instance.userName +"\n" +
				"From Date : " + dateF + "\n" +
				"To Date : " + dateT + "\n" +
				"Sale Point : " + playTotal + "\n" +
				"Win Point : " + wonTotal + "\n" +
				"Claim Point : " + totalClaim + "\n" +
				"Commi Point : " + commiTotal + "\n" +
				"NTP Point : " + totalNtp + "\n";

		}

        /// <summary>
        /// Ascending bubble sort on the numeric seat value that changes the list in place and
        /// returns the same list. For example, seats "7","3" end as "3","7", and a seat that does
        /// not parse sorts as 0.
        /// </summary>
        public List<GameUtil.Bets> Sort(List<GameUtil.Bets> I)
		{
			for (int i = 1; i <= I.Count; i++)
			{
				for (int j = 0; j < I.Count - i; j++)
				{
					if (ParseStrin(I[j].seatNo) > ParseStrin(I[j + 1].seatNo))
					{
						GameUtil.Bets temp = I[j];
						I[j] = I[j + 1];
						I[j + 1] = temp;
					}
				}
			}
			return I;
		}

		int ParseStrin(string data)
		{
			// TryParse leaves the result at 0 when the string is not an integer.
			int result;
			int.TryParse(data, out result);
			return result;
		}
	}
}
