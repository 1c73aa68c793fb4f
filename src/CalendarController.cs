using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Date picker of the roulette reports. The date button opens the picker (first child), whose
/// buttons step the picked day back or forward. date is the picked day's local midnight in
/// milliseconds since 1970, as the report URLs take it; dateM is the day as the printed report shows it.
/// </summary>
public class CalendarController : MonoBehaviour
{
    public string date;
    public string dateM;

    public Text dateTxt;
    public Button dateBtn;
    public Button prevBtn;
    public Button nextBtn;

    DateTime day;

    void Awake()
    {
        dateBtn.onClick.AddListener(() => { transform.GetChild(0).gameObject.SetActive(true); });
        prevBtn.onClick.AddListener(() => { SetDay(day.AddDays(-1)); });
        nextBtn.onClick.AddListener(() => { SetDay(day.AddDays(1)); });
    }

    // back to today, picker closed
    public void Reset()
    {
        SetDay(DateTime.Today);
        transform.GetChild(0).gameObject.SetActive(false);
    }

    void SetDay(DateTime d)
    {
        day = d;
        date = (d - new DateTime(1970, 1, 1)).TotalMilliseconds.ToString("####");
        dateM = d.ToString("dd-MM-yyyy");
        dateTxt.text = dateM;
    }
}
