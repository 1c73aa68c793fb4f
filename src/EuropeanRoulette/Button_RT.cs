/*
 * Runs one single-number spot on the roulette table. Start registers the spot in GameR.betButtons,
 * creates a chip marker from betChipPrefab and parents it under a container chosen by the spot's
 * name. A click sends a bet straight to GameR in camera mode, and in other modes it opens the
 * spot's input field; in keyboard mode each edit of that field is sent as a bet. valueUpdates
 * takes the spot's new total, records the increment in betHistory and refreshes the marker and the
 * play buttons. Undo gives back the whole stake, OnUndo removes one step and Clear resets the
 * spot.
 */
using System.Collections.Generic;
using System.Linq;
using Aptitude;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static EuropeanRoulette2.Constants_RT;
using GameUtil;

namespace EuropeanRoulette2
{
    public class Button_RT : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
    {
        /// <summary>
        /// Stores the increment of each bet step in order; totals of 10 and then 30 store 10 and
        /// 20. Undo sums these values and OnUndo removes the last one.
        /// </summary>
        public LinkedList<int> betHistory = new LinkedList<int>();
        public bool red;

        [HideInInspector]
        public string seat;

        private GameController gameController;

        /// <summary>
        /// This is the running total last recorded by valueUpdates, and the next increment is
        /// measured against it. Clear sets it back to 0.
        /// </summary>
        private int lastBet;

        public BetHightlight_RT chipV;

        private InputField inputField;

        /// <summary>
        /// GetComponentInParent is called on each access, so this is the GameR that contains this
        /// spot.
        /// </summary>
        private GameR gameS { get { return GetComponentInParent<GameR>(); } }

        /// <summary>
        /// This is the stake shown on the spot, and DisableInputField shows the marker only while
        /// it is above zero.
        /// </summary>
        public int ChipValue { get; set; }

        private void Start()
        {
            GameR.betButtons.Add(this);

            gameController = GameController.Instance;

            transform.GetChild(0).SetParent(transform);
            // Zero offsets make the child at index 0 fill its anchor area exactly.
            transform.GetChild(0).GetComponent<RectTransform>().offsetMin = new Vector2(0f, 0f);
            transform.GetChild(0).GetComponent<RectTransform>().offsetMax = new Vector2(0f, 0f);
            // The GameObject name is the spot's key. It picks the marker's container, names the
            // spot in bet requests and keys seatBetDict.
            seat = name;
            // The marker is set up at this spot's origin at unit scale, hidden, and then moved to
            // a container that depends on seat.
            chipV = Instantiate(gameS.betChipPrefab).GetComponent<BetHightlight_RT>();
            chipV.seatNo = seat;
            chipV.seat = true;
            chipV.transform.SetParent(transform);
            chipV.transform.SetAsLastSibling();
            chipV.transform.localScale = new Vector3(1f, 1f, 1f);
            chipV.transform.localPosition = new Vector3(0f, 0f, 0f);
            chipV.gameObject.SetActive(false);

            // Seats 0 and 37 go to buttonContainer. Seats 1–12, 13–24 and 25–36 go to the child
            // named " (n)" of the left, mid or right container, so seat 14 uses " (14)" under
            // midButtonContainer. Any other name leaves the marker under this spot.
            switch (seat)
            {
                case "37":
                case "0":
                    // The parent property and one-argument SetParent both keep world position, so
                    // the marker stays over this spot after it moves.
                    chipV.transform.parent = gameS.buttonContainer;
                    break;

                case "1":
                case "2":
                case "3":
                case "4":
                case "5":
                case "6":
                case "7":
                case "8":
                case "9":
                case "10":
                case "11":
                case "12":

                    // Find returns null when no such child exists, and SetParent(null) then moves
                    // the marker to the scene root.
                    Transform aT = gameS.leftButtonContainer.Find(" (" + seat + ")");
                    chipV.transform.SetParent(aT);
                    break;

                case "13":
                case "14":
                case "15":
                case "16":
                case "17":
                case "18":
                case "19":
                case "20":
                case "21":
                case "22":
                case "23":
                case "24":

                    aT = gameS.midButtonContainer.Find(" (" + seat + ")");
                    chipV.transform.SetParent(aT);
                    break;

                case "25":
                case "26":
                case "27":
                case "28":
                case "29":
                case "30":
                case "31":
                case "32":
                case "33":
                case "34":
                case "35":
                case "36":

                    aT = gameS.rightButtonContainer.Find(" (" + seat + ")");
                    chipV.transform.SetParent(aT);
                    break;
            }
            GetComponent<Button>().onClick.AddListener(numberSelection);
            // The parent's Image is the hover image: it is off by default, turned on by
            // OnPointerEnter and turned off by OnPointerExit.
            transform.parent.GetComponent<Image>().enabled = false;
            DisableInputField();
        }
        /// <summary>
        /// Rebuilds the marker the same way Start does. OnPointerEnter and Clear call it when chipV
        /// fails Unity's null check, which includes a destroyed object.
        /// </summary>
        private void updateChip()
        {
            chipV = Instantiate(gameS.betChipPrefab).GetComponent<BetHightlight_RT>();
            chipV.seatNo = seat;
            chipV.seat = true;
            chipV.transform.SetParent(transform);
            chipV.transform.SetAsLastSibling();
            chipV.transform.localScale = new Vector3(1f, 1f, 1f);
            chipV.transform.localPosition = new Vector3(0f, 0f, 0f);
            chipV.gameObject.SetActive(false);

            switch (seat)
            {
                case "0":
                case "37":
                    chipV.transform.parent = gameS.buttonContainer;
                    break;

                case "1":
                case "2":
                case "3":
                case "4":
                case "5":
                case "6":
                case "7":
                case "8":
                case "9":
                case "10":
                case "11":
                case "12":

                    Transform aT = gameS.leftButtonContainer.Find(" (" + seat + ")");
                    chipV.transform.SetParent(aT);
                    break;

                case "13":
                case "14":
                case "15":
                case "16":
                case "17":
                case "18":
                case "19":
                case "20":
                case "21":
                case "22":
                case "23":
                case "24":

                    aT = gameS.midButtonContainer.Find(" (" + seat + ")");
                    chipV.transform.SetParent(aT);
                    break;

                case "25":
                case "26":
                case "27":
                case "28":
                case "29":
                case "30":
                case "31":
                case "32":
                case "33":
                case "34":
                case "35":
                case "36":

                    aT = gameS.rightButtonContainer.Find(" (" + seat + ")");
                    chipV.transform.SetParent(aT);
                    break;
            }
        }
        private void OnEnable()
        {
            // Child 1 of the parent is the input field, and removing its listeners first keeps
            // repeated enables from stacking handlers.
            inputField = transform.parent.GetChild(1).GetComponent<InputField>();
            inputField.onValueChanged.RemoveAllListeners();
            InputType InType = UIManager.Instance.inputType;
            switch (InType)
            {
                case InputType.KEYBOARD:
                    // Each keystroke sends the whole current text as the amount, so typing 2 and
                    // then 5 sends 2 and then 25.
                    inputField.onValueChanged.AddListener(delegate (string data) { SendBetRequest(data); });
                    break;

                default:
                    break;
            }

        }
        public void OnPointerEnter(PointerEventData eventData)
        {
            transform.parent.GetComponent<Image>().enabled = true;

            if (chipV)
            {
                if (chipV.gameObject.activeSelf)
                    chipV.ShowUndo();
            }
            else
            {
                updateChip();
            }
            gameS.SplitIndicatorTxtUpdate(ButtonSplits.Single1);
            // When chipV was just rebuilt, its label comes from the marker's Start, and the
            // marker's Start runs only once that object is active.
            chipV.chipHighLightTxt.transform.parent.gameObject.SetActive(true);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            transform.parent.GetComponent<Image>().enabled = false;
            gameS.SplitIndicatorTxtUpdate(string.Empty);
            chipV.chipHighLightTxt.transform.parent.gameObject.SetActive(false);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // A right click removes this spot's whole stake, while a left click reaches
            // numberSelection through the Button's onClick.
            if (eventData.button == PointerEventData.InputButton.Right)
            {
                Undo();
                gameS.PlayMusic(Music.UNDO);
            }
        }

        private void SendBetRequest(string chipData)
        {
            // An empty field clears the bet. The clear goes through GameR when seatBetDict has an
            // entry for this seat, and is done locally otherwise.
            if (chipData.Length > 0)
            {
                Debug.Log(chipData);
                // int.Parse throws FormatException on non-digit text and OverflowException on
                // values outside int range.
                int chip = int.Parse(chipData);
                gameS.SendBetRequest(gameObject.name, chip, OnError);
            }
            else
            {
                if (gameS.seatBetDict.ContainsKey(seat))
                {
                    gameS.SendClearSingleBetRequest(gameS.seatBetDict[seat], seat, false);
                }
                else
                {
                    Clear();
                }
            }
        }
        public void numberSelection()
        {
            gameS.PlayMusic(Music.BUTTON);
            switch (UIManager.Instance.inputType)
            {
                case InputType.CAMERA:
                    // In camera mode no amount is passed.
                    gameS.SendBetRequest(gameObject.name, OnError);
                    break;

                default:
                    // The other spots' fields are closed first, and the marker stays hidden while
                    // the amount is typed.
                    gameS.DisableInputFields();
                    inputField.gameObject.SetActive(true);
                    inputField.Select();
                    chipV.gameObject.SetActive(false);
                    break;
            }
        }

        public void DisableInputField()
        {
            if (ChipValue > 0)
                chipV.gameObject.SetActive(true);
            inputField.gameObject.SetActive(false);
        }

        public void OnError(System.Exception e)
        {
            if (inputField != null && inputField.text.Length > 1)
            {
                // After a rejected bet the last typed character is dropped, so "125" becomes "12";
                // text with one character is left as it is.
                inputField.text = inputField.text.Substring(0, inputField.text.Length - 1);
            }
            string displayMessage = string.Empty;
            if (e is NotEnoughCoinsException)
            {
                displayMessage = Constants_RT.NOT_ENOUGH_POINTS;
            }
            else if (e is MaxLimitReachedException)
            {
                displayMessage = Constants_RT.MAX_LIMIT_REACHED;
            }
            // Any other exception type posts an empty status message.
            gameS.UpdateStatusMsg(displayMessage);
        }

        /// <summary>
        /// Resets the field text, this seat's dictionary entry, the stake, the marker labels, the
        /// history and the running total. When chipV no longer exists, a fresh hidden marker is
        /// built in its place.
        /// </summary>
        public void Clear()
        {
            inputField.text = string.Empty;
            gameS.seatBetDict.Remove(seat);
            ChipValue = 0;
            if (chipV)
            {
                chipV.gameObject.SetActive(false);
                chipV.transform.GetChild(0).GetComponent<Text>().text = string.Empty;
                if (chipV.chipHighLightTxt)
                {
                    chipV.chipHighLightTxt.text = string.Empty;
                }
                chipV.chipHighLightTxt.transform.parent.gameObject.SetActive(false);
            }
            else
            {
                updateChip();
            }

            // Double, Clear and Bet are disabled only once no single or group bets remain anywhere on
            // the table.
            if (gameS.seatBetDict.Count <= 0 && gameS.groupBetDict.Count <= 0)
            {
                gameS.EnablePlayButton(ButtonType.DOUBLE, false);
                gameS.EnablePlayButton(ButtonType.CLEAR, false);
                gameS.EnablePlayButton(ButtonType.BET, false);
            }
            betHistory.Clear();
            lastBet = 0;
        }

        /// <summary>
        /// Gives back the sum of betHistory: steps of 10 and 20 return 30, which leaves inPlay and
        /// goes back to playerBalance. valueUpdates shows that sum with undo true, and Clear then
        /// wipes the spot. A sum of 0 makes valueUpdates call Clear itself.
        /// </summary>
        public void Undo()
        {
            int chips = 0;
            foreach (int chip in betHistory)
            {
                chips += chip;
            }
            lastBet -= chips;
            valueUpdates(chips, true);
            Clear();
            gameS.inPlay -= chips;
            gameController.playerBalance += chips;
            gameS.UpdateBalance(gameController.playerBalance);
            gameS.UpdateInPlayChips(gameS.inPlay);
        }

        public void OnUndo(int chip)
        {
            // This local shadows the field, which is reached as this.lastBet. betHistory must not
            // be empty, because RemoveLast throws InvalidOperationException on an empty list.
            int lastBet = betHistory.LastOrDefault();
            betHistory.RemoveLast();
            this.lastBet -= lastBet;
            // The spot is redrawn with the total passed in, not with the remaining history.
            valueUpdates(chip, true);
            if (betHistory.Count <= 0)
            {
                Clear();
                gameS.seatBetDict.Remove(seat);
            }
        }

        /// <summary>
        /// chip is the spot's new total, not an increment. With undo false, total minus lastBet is
        /// recorded, so a lastBet of 10 and a chip of 25 store 15 and set lastBet to 25. A total of
        /// zero or less clears the spot.
        /// </summary>
        public void  valueUpdates(int chip, bool undo = false, bool initBet = false)
        {

            if (chip > 0)
            {
                inputField.text = chip.ToString();
                ChipValue = chip;
                if (!undo)
                {
                    int previousBet = chip - lastBet;
                    betHistory.AddLast(previousBet);
                    lastBet = chip;
                }

                for (int i = 0; i < gameS.betChipsController.betChips.Length; i++)
                {
                    // Uses the sprite at the index of the tray chip whose value equals the
                    // selected chip's value; if no chip matches, the sprite is left unchanged.
                    if (gameS.betChipsController.curSelectedChip == gameS.betChipsController.betChips[i].GetComponent<BetChip_RT>().chips)
                    {
                        chipV.GetComponent<Image>().sprite = gameS.selectChipsSprites[i];
                    }
                }
                // When initBet is true, the Double, Clear, Bet and Repeat buttons are left as they
                // are.
                if (!initBet)
                {
                    gameS.EnablePlayButton(ButtonType.DOUBLE, true);
                    gameS.EnablePlayButton(ButtonType.CLEAR, true);
                    gameS.EnablePlayButton(ButtonType.BET, true);
                    gameS.EnablePlayButton(ButtonType.REPEAT, false);
                }
                chipV.gameObject.SetActive(true);
                // While the keyboard field is open, the marker is hidden again right after being
                // shown.
                if (UIManager.Instance.inputType == InputType.KEYBOARD && inputField.gameObject.activeInHierarchy)
                {
                    chipV.gameObject.SetActive(false);
                }
                chipV.transform.GetChild(0).GetComponent<Text>().text = chip.ToString();
                chipV.chipHighLightTxt.text = chip.ToString();
                if (lastBet > 0) // Condition is required while placing multiple bets on a same zone to keep a track of total placed chip and will be triggered if mouse moves to some other zone and comes back on same zone on which bet have already placed
                {
                    chipV.EnableChipHighlightValue();
                }
            }
            else
            {
                Clear();
            }
        }

        private void OnDestroy()
        {
            if (betHistory != null)
            {
                betHistory.Clear();
            }
            // The spot leaves the static list, so the list keeps no entry for this destroyed spot.
            GameR.betButtons.Remove(this);
        }
    }
}
