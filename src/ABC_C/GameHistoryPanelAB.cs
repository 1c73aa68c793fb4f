using UnityEngine;

namespace ABC_C
{
    /// <summary>
    /// The history list of the table, held in GameAB.gameHistoryPanel; GameAB uses none of its
    /// members.
    /// </summary>
    public class GameHistoryPanelAB : MonoBehaviour
    {
    }
}
