/*
 * A bet marker placed on a seat. Start hides the second child and caches the Text nested inside
 * it. ShowUndo shows the undo button for five seconds. Undo finds the seat object by the name in
 * seatNo and calls Undo on its Button_RT3 or, when seat is false, on its GroupButton_RT3.
 * MoveToParent waits one second, slides the marker to its parent's origin over 2.5 seconds and
 * then destroys it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace RT3
{
	public class BetHightlight_RT3 : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler {

		[HideInInspector] public Button undo;
		public bool seat;
		public string seatNo;

		public Text chipHighLightTxt;

		// Use this for initialization
		void Start()
		{
			transform.GetChild(1).gameObject.SetActive(false);
			chipHighLightTxt = transform.GetChild(1).GetChild(0).GetChild(0).GetComponent<Text>();
		}

		void Undo()
		{
			// GameObject.Find looks up an active object whose name equals seatNo and gives null
			// when none exists.
			GameObject child = GameObject.Find(seatNo);
			if (seat)
			{
				child.GetComponent<Button_RT3>().Undo();
			}
			else
			{
				child.GetComponent<GroupButton_RT3>().Undo();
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
				// Each call schedules its own HideUndo, so a timer from an earlier call can hide
				// the button before five seconds after the latest call.
				Invoke("HideUndo", 5);
			}
		}
		void HideUndo()
		{
			undo.gameObject.SetActive(false);
		}

		public void OnPointerExit(PointerEventData eventData)
		{
		}

		public IEnumerator MoveToParent()
		{
			yield return new WaitForSeconds(1f);
			LeanTween.moveLocal(gameObject, new Vector3(0, 0, 0), 2.5f).setOnComplete(() =>
			{
				Debug.Log("Created");
				Destroy(gameObject);
			});
		}
	}
}
