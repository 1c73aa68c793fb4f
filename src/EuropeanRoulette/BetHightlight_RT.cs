/*
 * Drives the chip marker placed on a betting spot. Child 1 holds a value label that starts hidden
 * and, once shown, hides itself again after three seconds. Undo finds the owning spot by the name
 * in seatNo and calls Button_RT or GroupButton_RT according to seat. MoveToParent is a coroutine
 * that waits one second, tweens the marker to its parent's origin over 2.5 seconds and then
 * destroys it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace EuropeanRoulette2
{
    public class BetHightlight_RT : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        [HideInInspector]
        public Button undo;
        public bool seat;

        public string seatNo;
        public Text chipHighLightTxt;

        private void Start()
        {
            transform.GetChild(1).gameObject.SetActive(false);
            // The label is the first child of child 1, and Button_RT toggles that child through
            // this field's parent.
            chipHighLightTxt = transform.GetChild(1).GetChild(0).GetComponent<Text>();
        }

        private void Undo()
        {
            // GameObject.Find matches active objects by name, so the spot's name must equal
            // seatNo.
            var item = GameObject.Find(seatNo);

            if (seat)
                item.GetComponent<Button_RT>().Undo();
            else
                item.GetComponent<GroupButton_RT>().Undo();
        }
        public void EnableChipHighlightValue()
        {
            transform.GetChild(1).gameObject.SetActive(true);
            // Each call queues its own hide, so a label shown again before an earlier hide fires
            // can disappear sooner than three seconds after the latest call.
            Invoke("DisableCH", 3f);
        }
        private void DisableCH()
        {
            transform.GetChild(1).gameObject.SetActive(false);
        }
        public void OnPointerEnter(PointerEventData eventData)
        {           
        }

        public void ShowUndo()
        {          
        }

        private void HideUndo()
        {
            undo.gameObject.SetActive(false);
        }

        public void OnPointerExit(PointerEventData eventData)
        {         
        }

        /// <summary>
        /// This must be started with StartCoroutine; calling it directly only creates the
        /// enumerator.
        /// </summary>
        public IEnumerator MoveToParent()
        {
            yield return new WaitForSeconds(1f);
            // The target is the local origin, so the marker slides onto its parent's pivot.
            LeanTween.moveLocal(gameObject, new Vector3(0f, 0f, 0f), 2.5f).setOnComplete(()=> 
            {
                Debug.Log("Created");
                Destroy(gameObject);
            });
           
        }
    }
}
