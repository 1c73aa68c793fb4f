/*
 * Holds the spin/timer, duration and print choices for one game, plus a Play button. Awake
 * replaces each control's listeners. A change to the spin or timer toggle shows the duration group
 * only when timer is on and spin is off. A change to any duration toggle stores the last toggle
 * that is on in timeIndex. The print toggle sets printerGame. Play invokes startGame, which
 * GameIcon subscribes to.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class GameIconSelectionPanel : MonoBehaviour {

    [Header("Toggles")]
    public Toggle spinToggle;
    public Toggle timerToggle;
    [Space(10)]
    public GameObject timeToggleGroup;
    public Toggle[] timerToggles;
    public int timeIndex;
    [Space(10)]
    public Toggle printToggle;
    public Toggle normalToggle;
    public Button playButton;
    public bool printerGame;

    public Action startGame;

    void Awake ()
    {
        timerToggle.onValueChanged.RemoveAllListeners();
        // Both toggles share one handler, which reads the current state of both and ignores the
        // passed value.
        timerToggle.onValueChanged.AddListener((bool enable) =>
        {
            UpdateTimerSelectionToggleData(enable);
        });

        spinToggle.onValueChanged.RemoveAllListeners();
        spinToggle.onValueChanged.AddListener((bool enable) =>
        {
            UpdateTimerSelectionToggleData(enable);
        });

        foreach (Toggle pane in timerToggles)
        {
            pane.onValueChanged.RemoveAllListeners();
            pane.onValueChanged.AddListener((bool enable) =>
            {
                UpdateTimeToggleData(enable);
            });
        }

        printToggle.onValueChanged.RemoveAllListeners();
      
        printToggle.onValueChanged.AddListener((bool enable) =>
        {
            UpdateGameTypeToggleData(enable);
        });

        playButton.onClick.RemoveAllListeners();
        playButton.onClick.AddListener(()=> {
            // A handler must be subscribed before Play is pressed; GameIcon adds one in its Awake.
            startGame();
        }); 
    }

    internal void ResetData()
    {
      
    }


    void UpdateGameTypeToggleData(bool b)
    {
        // normalToggle must also be off. Only printToggle triggers this check, so changing
        // normalToggle alone does not update printerGame.
        if (printToggle.isOn && !normalToggle.isOn)
        {
            printerGame = true;
        }
        else
        {
            printerGame = false;
        }
    }

    public void UpdateTimerSelectionToggleData(bool enable) {
        if (timerToggle.isOn && !spinToggle.isOn)
        {
            
            timeToggleGroup.SetActive(true);
        }
        else
        {
          
            timeToggleGroup.SetActive(false);
        }
    }

    internal void EnablePanel(bool v)
    {
        gameObject.SetActive(v);
    }


    public void UpdateTimeToggleData(bool enable)
    {
        // If several toggles are on, the highest index wins. If none is on, timeIndex keeps its
        // previous value.
        for (int i = 0; i < timerToggles.Length; i++)
        {
            if (timerToggles[i].isOn)
            {
                timeIndex = i;
            }
        }
    }
}
