/*
 * Overlay for a bet spot. At Start it hides its second child and caches the Text nested inside it.
 * ShowUndo reveals the undo button for five seconds. Undo locates the spot's button by name and
 * forwards to either Button_RT5 or GroupButton_RT5 depending on seat. MoveToParent waits one
 * second, slides the object to its parent's origin and then destroys it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
namespace RT5
{
    public class BetHightlight_RT5 : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        [HideInInspector]
        public Button undo;
        public bool seat;
        public string seatNo;
        public Text chipHighLightTxt;

        void Start()
        {

            transform.GetChild(1).gameObject.SetActive(false);
            // The hierarchy must have at least two children, with the Text at child 1, then child
            // 0, then child 0.
            chipHighLightTxt = transform.GetChild(1).GetChild(0).GetChild(0).GetComponent<Text>();

        }

        void Undo()
        {
            // GameObject.Find matches by name, so the spot's button must be an active object named
            // exactly seatNo.
            GameObject btn = GameObject.Find(seatNo);
            if (seat)
            {
                btn.GetComponent<Button_RT5>().Undo();

            }
            else
            {

                btn.GetComponent<GroupButton_RT5>().Undo();
            }
        }

        public void OnPointerEnter(PointerEventData eventData)

        {
        }
        public void ShowUndo()
        {
            if (undo)
            {
                undo.gameObject.SetActive(true);
                // Each call schedules its own hide after five seconds, so repeated calls queue
                // several hides.
                Invoke("HideUndo", 5f);
            }
        }
        void HideUndo()
        {
            undo.gameObject.SetActive(false);
        }
        public void OnPointerExit(PointerEventData eventData)
        {
        }

        /// <summary>
        /// Must be started as a coroutine. Moving to local zero brings the object onto its parent's
        /// origin, and it is destroyed when the move completes.
        /// </summary>
        public System.Collections.IEnumerator MoveToParent()
        {
            yield return new WaitForSeconds(1.0f);

            LeanTween.moveLocal(gameObject, new Vector3(0f, 0f, 0f), 2.5f).setOnComplete(() =>
            {
                Debug.Log("Created");
                Destroy(gameObject);
            });
        }

    }
}
