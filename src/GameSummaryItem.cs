/*
 * Fills the labels and images of one game history entry from a GameUtil.GameHistory record.
 * UpdateData first picks the device icon from a short code, then takes one of three paths. The
 * first is the draw whose gameId matches Aptitude.GameController.Instance.spinID, or any
 * unclaimed, uncancelled win. The second is any other record from the "P" or "MP" device codes,
 * and the third is everything else. Each path sets the chip figures and status, then switches on
 * gameName to lay out the result cell: a Text with an image child, a suffix Text child and a grid
 * of Images. The caller supplies the lucky sprite, a display string for the lucky number, and the
 * digit sprites used only by the JANDI MUNDA layouts.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds Inspector references for one entry. UpdateData writes to these objects directly, so any
/// reference left unassigned raises an exception when the branch that uses it runs.
/// </summary>
public class GameSummaryItem : MonoBehaviour
{
    [SerializeField]
    public Text ticketId;
    [SerializeField]
    public Text gameId;
    [SerializeField]
    public Text startPoint;
    [SerializeField]
    public Text bet;
    [SerializeField]
    public Text won;
    [SerializeField]
    public Text endNPoint;
    [SerializeField]
    public Text endPoint;
    [SerializeField]
    public Image deviceType;
    [SerializeField]
    public Text timerType;
    [SerializeField]
    public Text gamenameTxt;
    [SerializeField]
    public Text status;
    [SerializeField]
    public Text result;

    [SerializeField]
    public Text drawTime;
    [SerializeField]
    public Text ticketTime;

    [Space]
    public Sprite desktop;
    public Sprite desktopPrint;
    public Sprite mobile;
    public Sprite mobilePrint;

    internal void UpdateData(GameUtil.GameHistory history, string luckyNo, Sprite lucky, Sprite[] spriteArray)
    {
        // A code outside these four, null included, matches no case, so the Image keeps whatever
        // sprite it already had.
        switch(history.deviceType) {
            case "D":
                deviceType.sprite = desktop;
                break;
            case "P":
                deviceType.sprite = desktopPrint;
                break;
            case "M":
                deviceType.sprite = mobile;
                break;
            case "MP":
                deviceType.sprite = mobilePrint;
                break;
        }

        // A record with timerType 2 shows "Short"; one with 0, 1 or 3 shows "Long".
        timerType.text = history.timerType == 2 ? "Short" : "Long";
        gamenameTxt.text = history.gameName;
        // Every call starts from the same result state: suffix Text on, digit grid off. The
        // branches below only switch on what their layout needs, and only JANDI MUNDA turns the
        // grid back on.
        result.transform.GetChild(1).gameObject.SetActive(true);
        result.transform.GetChild(2).gameObject.SetActive(false);

        // Cancelled records never enter here, because both halves of the condition require
        // !history.cancelled. A record that is not the current draw enters only as an unclaimed
        // win with nonzero winChips, for example winChips 500 and claimed false.
        if((history.gameId == Aptitude.GameController.Instance.spinID && !history.cancelled) || (!history.claimed && !history.cancelled && history.winChips != 0))
        {
            // Ticket id, start chips, bet and game id are filled the same way for both inner
            // cases.
            ticketId.text = history.ticketId.ToString();
            startPoint.text = history.startChip.ToString();
            bet.text = history.playedChips.ToString();
            gameId.text = history.gameId;

            // The current draw shows bet and start figures but leaves won, end, net and result
            // empty. The draw time is its only other value.
            if(history.gameId == Aptitude.GameController.Instance.spinID) 
            {
                won.text = string.Empty;
                endPoint.text = string.Empty;
                endNPoint.text = string.Empty;
                
                if(history.cancelled) 
                {
                    status.text = "CANCELLED";
                    status.color = Color.red;
                }
                else
                {
                    status.text = string.Empty;
                }

                result.text = string.Empty;
                // Both result children are hidden so the image and suffix from a row showing an
                // earlier draw do not remain. The image grid at child 2 was hidden above.
                result.transform.GetChild(0).gameObject.SetActive(false);
                result.transform.GetChild(1).gameObject.SetActive(false);

                // The current draw skips ticketTime here; it is set after this if/else along with
                // the other case.
                drawTime.text = history.DrawTime;
            }
            else 
            {
                won.text = history.winChips.ToString();
                endPoint.text = history.endChip.ToString();

                if(!history.cancelled)
                {    double total = history.playedChips - history.winChips;
                    endNPoint.text = total.ToString();

                // The checks run in order: zero winnings give NO WIN before claimed is looked at,
                // then claimed gives DONE, and anything else is PENDING.
                if(history.winChips == 0)
                    {
                        status.text = "NO WIN";
                        status.color = Color.yellow;
                    }
                    else if(history.claimed)
                    {
                        status.text = "DONE";
                        status.color = Color.green;
                    }
                    else
                    {
                        status.text = "PENDING";
                        status.color = Color.blue;
                    }
                }
                else
                {
                    endNPoint.text = "0";
                    status.text = "CANCELLED";
                    status.color = Color.red;
                }

                // gameName picks the result layout. Any name not listed takes the default, which
                // shows history.luckyNo as plain text with no image.
                switch(history.gameName)
                {
                    default:
                        result.transform.GetChild(0).gameObject.SetActive(false);
                        result.transform.transform.GetChild(1).GetComponent<Text>().text = string.Empty;
                        // bonusSpinVal 1 is tested before hasBonus, so a record with hasBonus true
                        // and bonusSpinVal 1 still reads "-N" rather than "-1X".
                        if(history.bonusSpinVal == 1) {
                            // history.luckyNo "7" with bonusSpinVal 1 shows "7 -N". With hasBonus
                            // true and bonusSpinVal 3 it would show "7 -3X".
                            result.text = history.luckyNo + " -N";
                        }
                        else if(history.hasBonus)
                        {
                            result.text = history.luckyNo + " -" + history.bonusSpinVal + "X";
                        }
                        else {
                            result.text = history.luckyNo + " -N";
                        }
                        break;
                    // These names show the lucky sprite and build the text from the caller's
                    // luckyNo argument rather than history.luckyNo. The suffix stays in the main
                    // text and child 1 is emptied.
                    case "ANDHAR BAHAR TIMER":
                    case "ANDHAR BAHAR MOBILE TIMER":
                        result.text = string.Empty;
                        result.transform.GetChild(1).GetComponent<Text>().text = string.Empty;
                        result.transform.GetChild(0).gameObject.SetActive(true);
                        result.transform.GetChild(0).GetComponent<Image>().sprite = lucky;

                        if(history.bonusSpinVal == 1) {
                             result.text = luckyNo + " -N";
                        }
                        else if(history.hasBonus)
                        {
                             result.text = luckyNo + " -" + history.bonusSpinVal + "X";
                        }
                        else {
                             result.text = luckyNo + " -N";
                        }
                            break;
                    // Same image and text layout as the ANDHAR BAHAR names, using the caller's
                    // luckyNo with the suffix appended to the main text.
                    case "ANDAR BAHAR CLASSIC TIMER":
                    case "ANDAR BAHAR CLASSIC MOBILE TIMER":
                    case "ANDAR BAHAR ROUND CARD TIMER":
                    case "ANDAR BAHAR ROUND CARD MOBILE TIMER":
                        result.text = string.Empty;
                        result.transform.GetChild(0).gameObject.SetActive(true);
                        result.transform.GetChild(0).GetComponent<Image>().sprite = lucky;
                        if(history.bonusSpinVal == 1) {
                             result.text = luckyNo + " -N";
                        }
                        else if(history.hasBonus)
                        {
                             result.text = luckyNo + " -" + history.bonusSpinVal + "X";
                        }
                        else {
                             result.text = luckyNo + " -N";
                        }
                        break;
                    // For these names the main text is emptied and the suffix moves into child 1.
                    // The lucky sprite alone stands for the result, with, for example, " -2X"
                    // beside it.
                    case "JEETO JOKER TIMER":
                    case "JEETO JOKER MOBILE TIMER":
                    case "16 CARDS TIMER":
                    case "16 CARDS MOBILE TIMER":
                        result.text = string.Empty;
                        result.transform.GetChild(0).gameObject.SetActive(true);
                        result.transform.GetChild(0).GetComponent<Image>().sprite = lucky;
                        if(history.bonusSpinVal == 1) {
                            result.transform.transform.GetChild(1).GetComponent<Text>().text = " -N";
                        }
                        else if(history.hasBonus)
                        {
                            result.transform.transform.GetChild(1).GetComponent<Text>().text = " -" + history.bonusSpinVal + "X";
                        }
                        else {
                            result.transform.transform.GetChild(1).GetComponent<Text>().text = " -N";
                        }
                            break;
                    // Same layout as the previous group: lucky sprite in child 0 and suffix in
                    // child 1.
                    case "24 CARDS TIMER":
                    case "24 CARDS MOBILE TIMER":
                    case "20 CARDS TIMER":
                    case "20 CARDS MOBILE TIMER":
                        result.text = string.Empty;
                        result.transform.GetChild(0).gameObject.SetActive(true);
                        result.transform.GetChild(0).GetComponent<Image>().sprite = lucky;

                        if(history.bonusSpinVal == 1) {
                            result.transform.transform.GetChild(1).GetComponent<Text>().text = " -N";
                        }
                        else if(history.hasBonus)
                        {
                            result.transform.transform.GetChild(1).GetComponent<Text>().text = " -" + history.bonusSpinVal + "X";
                        }
                        else {
                            result.transform.transform.GetChild(1).GetComponent<Text>().text = " -N";
                        }
                            break;
                    // Same sprite-plus-suffix layout.
                    case "52 CARDS TIMER":
                    case "52 CARDS MOBILE TIMER":
                        result.text = string.Empty;
                        result.transform.GetChild(0).gameObject.SetActive(true);
                        result.transform.GetChild(0).GetComponent<Image>().sprite = lucky;


                        if(history.bonusSpinVal == 1) {
                             result.transform.transform.GetChild(1).GetComponent<Text>().text = " -N";
                        }
                        else if(history.hasBonus)
                        {
                             result.transform.transform.GetChild(1).GetComponent<Text>().text = " -" + history.bonusSpinVal + "X";
                        }
                        else {
                             result.transform.transform.GetChild(1).GetComponent<Text>().text = " -N";
                        }
                            break;
                    // Same sprite-plus-suffix layout.
                    case "RASHI TIMER":
                    case "RASHI MOBILE TIMER":
                        result.text = string.Empty;
                        result.transform.GetChild(0).gameObject.SetActive(true);
                        result.transform.GetChild(0).GetComponent<Image>().sprite = lucky;

                        if(history.bonusSpinVal == 1) {
                             result.transform.transform.GetChild(1).GetComponent<Text>().text = " -N";
                        }
                        else if(history.hasBonus)
                        {
                             result.transform.transform.GetChild(1).GetComponent<Text>().text = " -" + history.bonusSpinVal + "X";
                        }
                        else {
                             result.transform.transform.GetChild(1).GetComponent<Text>().text = " -N";
                        }
                            break;
                    // The single lucky image is hidden and the digit grid at child 2 is shown
                    // instead, one Image per digit of history.luckyNo.
                    case "JANDI MUNDA TIMER":
                    case "JANDI MUNDA MOBILE TIMER":
                        result.text = string.Empty;
                        result.transform.GetChild(0).gameObject.SetActive(false);
                        result.transform.GetChild(2).gameObject.SetActive(true);

                        // Each character must be a digit from 1 to spriteArray.Length, and the
                        // grid must have at least as many children as luckyNo has characters. A
                        // non-digit makes int.Parse throw, a "0" gives index -1, and extra
                        // characters ask GetChild for a cell that does not exist.
                        for (int i = 0; i < history.luckyNo.Length; i++)
                        {
                            // Digits are 1-based. For luckyNo "315", grid cell 0 gets
                            // spriteArray[2], cell 1 gets spriteArray[0] and cell 2 gets
                            // spriteArray[4].
                            var luckyNumber = int.Parse(history.luckyNo.Substring(i, 1)) - 1;
                            result.transform.GetChild(2).GetChild(i).GetComponent<Image>().sprite = spriteArray[luckyNumber];
                        }
                        
                        // The suffix goes to child 1, which the reset above left active, so it
                        // shows next to the grid.
                        if(history.bonusSpinVal == 1) {
                             result.transform.transform.GetChild(1).GetComponent<Text>().text = " -N";
                        }
                        else if(history.hasBonus)
                        {
                             result.transform.transform.GetChild(1).GetComponent<Text>().text = " -" + history.bonusSpinVal + "X";
                        }
                        else {
                             result.transform.transform.GetChild(1).GetComponent<Text>().text = " -N";
                        }
                            break;                
                }

                // Finished draws outside the current one show their draw time after the result is
                // laid out.
                drawTime.text = history.DrawTime;
            }

            // Set after the inner if/else so the current draw and unclaimed wins both get a ticket
            // time.
            ticketTime.text = history.ticketTime;
        }
        else if(history.deviceType == "P" || history.deviceType == "MP") 
        {
            ticketId.text = history.ticketId.ToString();
            gameId.text = history.gameId;
            startPoint.text = history.startChip.ToString();
            bet.text = history.playedChips.ToString();
            won.text = history.winChips.ToString();
            // Net is bet minus winnings even before cancellation is checked. A bet of 200 with
            // winnings of 0 shows "200".
            double total = history.playedChips - history.winChips;
            endNPoint.text = total.ToString();
            endPoint.text = history.endChip.ToString();

            // For a non-cancelled ticket the same ordered status choice applies: zero winnings
            // give NO WIN, then claimed gives DONE, otherwise PENDING.
            if(!history.cancelled)
            {    total = history.playedChips - history.winChips;
                endNPoint.text = total.ToString();

            if(history.winChips == 0)
                {
                    status.text = "NO WIN";
                    status.color = Color.yellow;
                }
                else if(history.claimed)
                {
                    status.text = "DONE";
                    status.color = Color.green;
                }
                else
                {
                    status.text = "PENDING";
                    status.color = Color.blue;
                }
            }
            else
            {
                // A cancelled ticket overrides the computed net with "0" and gets a red CANCELLED
                // status, whatever its winnings.
                endNPoint.text = "0";
                status.text = "CANCELLED";
                status.color = Color.red;
            }

            // Same name groups as the first path, but here the ANDHAR BAHAR and ANDAR BAHAR names
            // hide the image and show only luckyNo plus suffix as text.
            switch(history.gameName)
            {
                default:
                    result.transform.GetChild(0).gameObject.SetActive(false);
                    result.transform.transform.GetChild(1).GetComponent<Text>().text = string.Empty;
                    if(history.bonusSpinVal == 1) {
                        result.text = history.luckyNo + " -N";
                    }
                    else if(history.hasBonus)
                    {
                        result.text = history.luckyNo + " -" + history.bonusSpinVal + "X";
                    }
                    else {
                        result.text = history.luckyNo + " -N";
                    }
                    break;
                case "ANDHAR BAHAR TIMER":
                case "ANDHAR BAHAR MOBILE TIMER":
                    // The suffix text is cleared so a value from an earlier card layout does not
                    // stay beside the plain text.
                    result.transform.GetChild(0).gameObject.SetActive(false);
                    result.transform.transform.GetChild(1).GetComponent<Text>().text = string.Empty;
                    if(history.bonusSpinVal == 1) {
                        result.text = luckyNo + " -N";
                    }
                    else if(history.hasBonus)
                    {
                        result.text = luckyNo + " -" + history.bonusSpinVal + "X";
                    }
                    else {
                        result.text = luckyNo + " -N";
                    }
                        break;
                    case "ANDAR BAHAR CLASSIC TIMER":
                    case "ANDAR BAHAR CLASSIC MOBILE TIMER":
                    case "ANDAR BAHAR ROUND CARD TIMER":
                    case "ANDAR BAHAR ROUND CARD MOBILE TIMER":
                        result.transform.GetChild(0).gameObject.SetActive(false);
                        result.transform.transform.GetChild(1).GetComponent<Text>().text = string.Empty;
                        if(history.bonusSpinVal == 1) {
                            result.text = luckyNo + " -N";
                        }
                        else if(history.hasBonus)
                        {
                            result.text = luckyNo + " -" + history.bonusSpinVal + "X";
                        }
                        else {
                            result.text = luckyNo + " -N";
                        }
                        break;
                    case "JEETO JOKER TIMER":
                    case "JEETO JOKER MOBILE TIMER":
                    case "16 CARDS TIMER":
                    case "16 CARDS MOBILE TIMER":
                        // Card and sign games keep the sprite-plus-suffix layout on print tickets
                        // too.
                        result.text = string.Empty;
                        result.transform.GetChild(0).gameObject.SetActive(true);
                        result.transform.GetChild(0).GetComponent<Image>().sprite = lucky;
                        if(history.bonusSpinVal == 1) {
                            result.transform.transform.GetChild(1).GetComponent<Text>().text = " -N";
                        }
                        else if(history.hasBonus)
                        {
                            result.transform.transform.GetChild(1).GetComponent<Text>().text = " -" + history.bonusSpinVal + "X";
                        }
                        else {
                            result.transform.transform.GetChild(1).GetComponent<Text>().text = " -N";
                        }
                        break;
                    case "24 CARDS TIMER":
                    case "24 CARDS MOBILE TIMER":
                    case "20 CARDS TIMER":
                    case "20 CARDS MOBILE TIMER":
                        result.text = string.Empty;
                        result.transform.GetChild(0).gameObject.SetActive(true);
                        result.transform.GetChild(0).GetComponent<Image>().sprite = lucky;

                        if(history.bonusSpinVal == 1) {
                            result.transform.transform.GetChild(1).GetComponent<Text>().text = " -N";
                        }
                        else if(history.hasBonus)
                        {
                            result.transform.transform.GetChild(1).GetComponent<Text>().text = " -" + history.bonusSpinVal + "X";
                        }
                        else {
                            result.transform.transform.GetChild(1).GetComponent<Text>().text = " -N";
                        }
                        break;
                    case "52 CARDS TIMER":
                    case "52 CARDS MOBILE TIMER":
                        result.text = string.Empty;
                        result.transform.GetChild(0).gameObject.SetActive(true);
                        result.transform.GetChild(0).GetComponent<Image>().sprite = lucky;

                        if(history.bonusSpinVal == 1) {
                            result.transform.transform.GetChild(1).GetComponent<Text>().text = " -N";
                        }
                        else if(history.hasBonus)
                        {
                            result.transform.transform.GetChild(1).GetComponent<Text>().text = " -" + history.bonusSpinVal + "X";
                        }
                        else {
                            result.transform.transform.GetChild(1).GetComponent<Text>().text = " -N";
                        }
                        break;
                    case "RASHI TIMER":
                    case "RASHI MOBILE TIMER":
                        result.text = string.Empty;
                        result.transform.GetChild(0).gameObject.SetActive(true);
                        result.transform.GetChild(0).GetComponent<Image>().sprite = lucky;

                        if(history.bonusSpinVal == 1) {
                            result.transform.transform.GetChild(1).GetComponent<Text>().text = " -N";
                        }
                        else if(history.hasBonus)
                        {
                            result.transform.transform.GetChild(1).GetComponent<Text>().text = " -" + history.bonusSpinVal + "X";
                        }
                        else {
                            result.transform.transform.GetChild(1).GetComponent<Text>().text = " -N";
                        }
                        break;
                    case "JANDI MUNDA TIMER":
                    case "JANDI MUNDA MOBILE TIMER":
                        // The grid fill has the same digit and cell-count requirements as the
                        // first path.
                        result.text = string.Empty;
                        result.transform.GetChild(0).gameObject.SetActive(false);
                        result.transform.GetChild(2).gameObject.SetActive(true);

                        for (int i = 0; i < history.luckyNo.Length; i++)
                        {
                            // Each character converts to a 0-based sprite index: '4' selects
                            // spriteArray[3].
                            var luckyNumber = int.Parse(history.luckyNo.Substring(i, 1)) - 1;
                            result.transform.GetChild(2).GetChild(i).GetComponent<Image>().sprite = spriteArray[luckyNumber];
                        }

                        if(history.bonusSpinVal == 1) {
                            result.transform.transform.GetChild(1).GetComponent<Text>().text = " -N";
                        }
                        else if(history.hasBonus)
                        {
                            result.transform.transform.GetChild(1).GetComponent<Text>().text = " -" + history.bonusSpinVal + "X";
                        }
                        else {
                            result.transform.transform.GetChild(1).GetComponent<Text>().text = " -N";
                        }
                            break;
            }

            // Both times are filled unconditionally on the print path, cancelled tickets included.
            drawTime.text = history.DrawTime;

            ticketTime.text = history.ticketTime;
        }
        else
        {
            // Records that are neither the current draw, an unclaimed win, nor a print ticket show
            // no ticket id and no status text. Only the chip figures, result and times are filled.
            ticketId.text = string.Empty;
            gameId.text = history.gameId;
            startPoint.text = history.startChip.ToString();
            bet.text = history.playedChips.ToString();
            won.text = history.winChips.ToString();
            // No cancellation check applies here, so net is always bet minus winnings. A bet of 50
            // with winnings of 0 shows "50".
            double total = history.playedChips - history.winChips;
            endNPoint.text = total.ToString();
            endPoint.text = history.endChip.ToString();
            status.text = string.Empty;

            // The layouts match the print path: text only for the ANDHAR BAHAR and ANDAR BAHAR
            // names, sprite plus suffix for card and sign games, and the digit grid for JANDI
            // MUNDA.
            switch(history.gameName)
            {
                default:
                    result.transform.GetChild(0).gameObject.SetActive(false);
                    result.transform.transform.GetChild(1).GetComponent<Text>().text = string.Empty;
                    if(history.bonusSpinVal == 1) {
                        result.text = history.luckyNo + " -N";
                    }
                    else if(history.hasBonus)
                    {
                        result.text = history.luckyNo + " -" + history.bonusSpinVal + "X";
                    }
                    else {
                        result.text = history.luckyNo + " -N";
                    }
                    break;
                case "ANDHAR BAHAR TIMER":
                case "ANDHAR BAHAR MOBILE TIMER":
                    // The image child is hidden and the suffix child emptied, so only the caller's
                    // luckyNo and suffix appear.
                    result.transform.GetChild(0).gameObject.SetActive(false);
                    result.transform.transform.GetChild(1).GetComponent<Text>().text = string.Empty;
                    if(history.bonusSpinVal == 1) {
                        result.text = luckyNo + " -N";
                    }
                    else if(history.hasBonus)
                    {
                        result.text = luckyNo + " -" + history.bonusSpinVal + "X";
                    }
                    else {
                        result.text = luckyNo + " -N";
                    }
                    break;
                case "ANDAR BAHAR CLASSIC TIMER":
                case "ANDAR BAHAR CLASSIC MOBILE TIMER":
                case "ANDAR BAHAR ROUND CARD TIMER":
                case "ANDAR BAHAR ROUND CARD MOBILE TIMER":
                    result.transform.GetChild(0).gameObject.SetActive(false);
                    result.transform.transform.GetChild(1).GetComponent<Text>().text = string.Empty;
                    if(history.bonusSpinVal == 1) {
                        result.text = luckyNo + " -N";
                    }
                    else if(history.hasBonus)
                    {
                        result.text = luckyNo + " -" + history.bonusSpinVal + "X";
                    }
                    else {
                        result.text = luckyNo + " -N";
                    }
                    break;
                case "JEETO JOKER TIMER":
                case "JEETO JOKER MOBILE TIMER":
                case "16 CARDS TIMER":
                case "16 CARDS MOBILE TIMER":
                    // The main text is blanked and the lucky sprite shown, with the suffix text in
                    // child 1.
                    result.text = string.Empty;
                    result.transform.GetChild(0).gameObject.SetActive(true);
                    result.transform.GetChild(0).GetComponent<Image>().sprite = lucky;
                    if(history.bonusSpinVal == 1) {
                        result.transform.transform.GetChild(1).GetComponent<Text>().text = " -N";
                    }
                    else if(history.hasBonus)
                    {
                        result.transform.transform.GetChild(1).GetComponent<Text>().text = " -" + history.bonusSpinVal + "X";
                    }
                    else {
                        result.transform.transform.GetChild(1).GetComponent<Text>().text = " -N";
                    }
                    break;
                case "24 CARDS TIMER":
                case "24 CARDS MOBILE TIMER":
                case "20 CARDS TIMER":
                case "20 CARDS MOBILE TIMER":
                    result.text = string.Empty;
                    result.transform.GetChild(0).gameObject.SetActive(true);
                    result.transform.GetChild(0).GetComponent<Image>().sprite = lucky;

                    if(history.bonusSpinVal == 1) {
                        result.transform.transform.GetChild(1).GetComponent<Text>().text = " -N";
                    }
                    else if(history.hasBonus)
                    {
                        result.transform.transform.GetChild(1).GetComponent<Text>().text = " -" + history.bonusSpinVal + "X";
                    }
                    else {
                        result.transform.transform.GetChild(1).GetComponent<Text>().text = " -N";
                    }
                    break;
                case "52 CARDS TIMER":
                case "52 CARDS MOBILE TIMER":
                    result.text = string.Empty;
                    result.transform.GetChild(0).gameObject.SetActive(true);
                    result.transform.GetChild(0).GetComponent<Image>().sprite = lucky;

                    if(history.bonusSpinVal == 1) {
                        result.transform.transform.GetChild(1).GetComponent<Text>().text = " -N";
                    }
                    else if(history.hasBonus)
                    {
                        result.transform.transform.GetChild(1).GetComponent<Text>().text = " -" + history.bonusSpinVal + "X";
                    }
                    else {
                        result.transform.transform.GetChild(1).GetComponent<Text>().text = " -N";
                    }
                    break;
                case "RASHI TIMER":
                case "RASHI MOBILE TIMER":
                    result.text = string.Empty;
                    result.transform.GetChild(0).gameObject.SetActive(true);
                    result.transform.GetChild(0).GetComponent<Image>().sprite = lucky;

                    if(history.bonusSpinVal == 1) {
                        result.transform.transform.GetChild(1).GetComponent<Text>().text = " -N";
                    }
                    else if(history.hasBonus)
                    {
                        result.transform.transform.GetChild(1).GetComponent<Text>().text = " -" + history.bonusSpinVal + "X";
                    }
                    else {
                        result.transform.transform.GetChild(1).GetComponent<Text>().text = " -N";
                    }
                    break;
                case "JANDI MUNDA TIMER":
                case "JANDI MUNDA MOBILE TIMER":
                    result.text = string.Empty;
                    result.transform.GetChild(0).gameObject.SetActive(false);
                    // Child 2 is turned off at the start of UpdateData and turned on only for
                    // JANDI MUNDA.
                    result.transform.GetChild(2).gameObject.SetActive(true);

                    // Digits map to 1-based sprite indices in grid order, so luckyNo "21" puts
                    // spriteArray[1] in cell 0 and spriteArray[0] in cell 1.
                    for (int i = 0; i < history.luckyNo.Length; i++)
                    {
                        var luckyNumber = int.Parse(history.luckyNo.Substring(i, 1)) - 1;
                        result.transform.GetChild(2).GetChild(i).GetComponent<Image>().sprite = spriteArray[luckyNumber];
                    }

                    if(history.bonusSpinVal == 1) {
                        result.transform.transform.GetChild(1).GetComponent<Text>().text = " -N";
                    }
                    else if(history.hasBonus)
                    {
                        result.transform.transform.GetChild(1).GetComponent<Text>().text = " -" + history.bonusSpinVal + "X";
                    }
                    else {
                        result.transform.transform.GetChild(1).GetComponent<Text>().text = " -N";
                    }
                    break;
            }

            // Draw and ticket times end every path, so each call writes both labels whichever
            // branch ran.
            drawTime.text = history.DrawTime;

            ticketTime.text = history.ticketTime;
        }
    }
}
