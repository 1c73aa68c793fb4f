using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TFC1
{
    /// <summary>
    /// A row or column button, as GroupBtn_SC: a click stakes the selected chip on every seat in
    /// ConnectButtons through GameTFC.SendBetArrayRequest, and a right click takes the newest such
    /// bet back. The chip per seat of each bet shows, summed, on valueChipG.
    /// </summary>
    [RequireComponent(typeof(Button))]
    public class GroupBtn_TFC : MonoBehaviour, IPointerClickHandler
    {
        private GameTFC gameS { get { return GetComponentInParent<GameTFC>(); } }

        public string[] ConnectButtons;
        /// <summary>
        /// Row groups take the seats whose second digit is tab, column groups those whose first
        /// digit is tab (see GameTFC.ValidateMultiBet).
        /// </summary>
        public bool row;
        public int tab;
        public GameObject valueChipG;

        public int GroupbetCount;
        public List<int> chipValueHistory = new List<int>();
        /// <summary>
        /// Bets per seat digit, tens 0 to 5 for a row and units 0 to 3 for a column, counted by
        /// GameTFC.
        /// </summary>
        public int[] childBetValue = new int[6];

        void Start()
        {
            GetComponent<Button>().onClick.AddListener(() =>
            {
                gameS.PlayMusic(GameUtil.Music.BUTTON);
                gameS.SendBetArrayRequest(1, row, tab, name, gameS.OnError);
            });
            GameTFC.grpBetButtons.Add(this);
        }

        /// <summary>
        /// Only while every seat still holds the chip, so a seat's own undo cannot be taken twice.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Right || chipValueHistory.Count <= 0)
                return;
            gameS.PlayMusic(GameUtil.Music.UNDO);
            int chip = chipValueHistory.Last();
            if (ConnectButtons.Any(seat => !gameS.seatBetDict.ContainsKey(seat) || gameS.seatBetDict[seat] < chip))
                return;

            chipValueHistory.RemoveAt(chipValueHistory.Count - 1);
            GroupbetCount--;
            Dictionary<string, int> undoBets = new Dictionary<string, int>();
            foreach (string seat in ConnectButtons)
            {
                undoBets[seat] = chip;
                Button_TFC seatButton = GameObject.Find(seat).GetComponent<Button_TFC>();
                seatButton.groupBetCount--;
                seatButton.parentName.Remove(name);
                childBetValue[int.Parse(seat.Substring(row ? 0 : 1, 1))]--;
            }
            gameS.SendUndoGroupBetRequest(undoBets);
        }

        public void UpdateTotalAmount()
        {
            ValueUpdates(chipValueHistory.Sum());
        }

        /// <summary>
        /// The chip image shows only under a stake; an empty group reads "Play".
        /// </summary>
        public void ValueUpdates(int chip, bool undo = false)
        {
            valueChipG.GetComponent<Image>().enabled = chip > 0;
            valueChipG.transform.GetChild(0).GetComponent<Text>().text = chip > 0 ? chip.ToString() : "Play";
        }

        public void clearV()
        {
            GroupbetCount = 0;
            chipValueHistory.Clear();
            Array.Clear(childBetValue, 0, childBetValue.Length);
            ValueUpdates(0);
        }

        /// <summary>
        /// true blanks the "Play" of an empty group once betting has closed; false brings it back.
        /// </summary>
        public void ClearPlay(bool enable)
        {
            if (chipValueHistory.Count <= 0)
                valueChipG.transform.GetChild(0).GetComponent<Text>().text = enable ? string.Empty : "Play";
        }

        private void OnDestroy()
        {
            GameTFC.grpBetButtons.Remove(this);
        }
    }
}
