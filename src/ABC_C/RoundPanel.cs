using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ABC_C
{
    /// <summary>
    /// Lists the stakes of one betting round, one "seat: chips" line per seat, while the round is
    /// open.
    /// </summary>
    public class RoundPanel : MonoBehaviour
    {
        public Text betsTxt;
        private Dictionary<string, int> bets = new Dictionary<string, int>();

        public void ActivatePanel(bool enable)
        {
            gameObject.SetActive(enable);
        }

        /// <summary>
        /// chip is the seat's new total; zero or less takes the seat off the list. initBet marks a
        /// restored or undone amount, which is listed the same way.
        /// </summary>
        public void UpdateChipsOnSeat(string seat, int chip, bool initBet = false)
        {
            bets.Remove(seat);
            if (chip > 0)
                bets.Add(seat, chip);
            string list = string.Empty;
            foreach (KeyValuePair<string, int> bet in bets)
            {
                list += bet.Key + ": " + bet.Value + "\n";
            }
            betsTxt.text = list;
        }

        public void Clear()
        {
            bets.Clear();
            betsTxt.text = string.Empty;
        }
    }
}
