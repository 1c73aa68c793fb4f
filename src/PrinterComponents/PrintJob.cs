/*
 * Builds a ticket's text line by line in a StringBuilder (header, bet lines, total, then a block
 * that depends on the print type) and sends the finished string to Printer.TicketPrinter in one
 * Print call. Heading picks the title from the PrintType, and AppendBets writes one "seat x chips"
 * line for each bet in a list.
 */
using System.Collections.Generic;
using System.Text;
using Aptitude;
using GameUtil;
using UnityEngine;

namespace PrinterComponents
{
    /// <summary>
    /// Makes the ticket of a saved, claimed or cancelled bet from its GameHistory and hands it to
    /// the ticket printer. A saved bet has no result yet; a claim shows the result and the win, a
    /// cancel the points given back. index numbers the tickets of one batch (auto claim, claim all).
    /// </summary>
    public class PrintJob : MonoBehaviour
    {
        public void CreateData(GameHistory ticket, PrintType type, int index = 0)
        {
            StringBuilder data = new StringBuilder();
            data.AppendLine(UIManager.Instance.gameName);
            data.AppendLine(Heading(type));
            // Only batch claims number their tickets; index counts from zero, so the first ticket
            // prints as "Ticket 1".
            if (type == PrintType.AUTO_CLAIM || type == PrintType.ALL_CLAIM)
            {
                data.AppendLine("Ticket " + (index + 1));
            }
            data.AppendLine("Retailer : " + GameController.Instance.userName);
            data.AppendLine("Ticket No : " + ticket.ticketId);
            data.AppendLine("Game ID : " + ticket.gameId);
            data.AppendLine("Draw Time : " + ticket.DrawTime);
            data.AppendLine("Ticket Time : " + ticket.ticketTime);
            // Single, double and triple bets print in that order; group bets come after them, with
            // the group number before the seat.
            AppendBets(data, ticket.singleBets);
            AppendBets(data, ticket.doubleBets);
            AppendBets(data, ticket.tripleBets);
            foreach (GroupBets bet in ticket.groupBets)
            {
                data.AppendLine(bet.groupNo + " " + bet.seatNo + " x " + bet.chips);
            }
            data.AppendLine("Total Points : " + ticket.playedChips);
            // BETSAVED and NORMAL match no case, so their tickets end at the total points.
            switch (type)
            {
                case PrintType.CLAIM:
                case PrintType.AUTO_CLAIM:
                case PrintType.ALL_CLAIM:
                    data.AppendLine("Result : " + ticket.luckyNo);
                    data.AppendLine("Win Points : " + ticket.winChips);
                    break;
                case PrintType.CANCEL:
                    // A cancel gives back the whole stake, so the returned points repeat
                    // playedChips.
                    data.AppendLine("Returned Points : " + ticket.playedChips);
                    break;
            }
            Printer.TicketPrinter.Print(data.ToString());
        }

        static void AppendBets(StringBuilder data, List<Bets> bets)
        {
            foreach (Bets bet in bets)
            {
                data.AppendLine(bet.seatNo + " x " + bet.chips);
            }
        }

        /// <summary>
        /// ALL_CLAIM shares the CLAIM heading; NORMAL and any other value get the plain "TICKET".
        /// </summary>
        static string Heading(PrintType type)
        {
            switch (type)
            {
                case PrintType.BETSAVED:
                    return "BET TICKET";
                case PrintType.CLAIM:
                case PrintType.ALL_CLAIM:
                    return "CLAIMED TICKET";
                case PrintType.AUTO_CLAIM:
                    return "AUTO CLAIMED TICKET";
                case PrintType.CANCEL:
                    return "CANCELLED TICKET";
                default:
                    return "TICKET";
            }
        }
    }
}
