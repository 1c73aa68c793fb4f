/*
 * Drives the chip marker placed on a bet spot. Child 1 is a value popup that Start hides and
 * EnableChipHighlightValue shows for three seconds. seatNo names the GameObject whose Undo is
 * called: Button_RT when seat is true, GroupButton_RT otherwise.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace AmericanRoulette
{
	public class BetHightlight_RT : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        [HideInInspector]
        public Button undo;
        public bool seat;
        public string seatNo;
        public Text chipHighLightTxt;

        void Start()
        {
            transform.GetChild(1).gameObject.SetActive(false);
            // Expects at least two children, with a Text on child 1's first child.
            chipHighLightTxt = transform.GetChild(1).GetChild(0).GetComponent<Text>();
        }

        private void Undo()
        {
            GameObject seatGo = GameObject.Find(seatNo);
            if (seat)
                seatGo.GetComponent<Button_RT>().Undo();
            else
                seatGo.GetComponent<GroupButton_RT>().Undo();
        }

        public void EnableChipHighlightValue()
        {
            transform.GetChild(1).gameObject.SetActive(true);
            // Invoke finds DisableCH by name, so renaming that method stops the popup from hiding.
            Invoke("DisableCH", 3);
        }

        void DisableCH()
        {
            transform.GetChild(1).gameObject.SetActive(false);
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
        }

        public void ShowUndo()
        {
        }

        void HideUndo()
        {
            undo.gameObject.SetActive(false);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
        }

        /// <summary>
        /// Must be run with StartCoroutine. After a one-second pause the marker slides to its
        /// parent's origin over 2.5 seconds, then destroys itself.
        /// </summary>
        public IEnumerator MoveToParent()
        {
            yield return new WaitForSeconds(1.0f);
            LeanTween.moveLocal(this.gameObject, new Vector3(0f, 0f, 0f), 2.5f).setOnComplete(() => {
                Debug.Log("Created");
                Destroy(this.gameObject);
            });
        }

    }
}
