/*
 * Keeps a progress value that Update copies into the slider every frame, so SetProgress only
 * stores the number and the bar follows on the next frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoaderPanel : MonoBehaviour
{

    public Slider loadingSlider;
    public Text loaderTxt;

    public float progress = 0f;
    // Update is called once per frame
    void Update()
    {
        loadingSlider.value = progress;
    }
    public void SetLoadingTxt(string text) {
        loaderTxt.text = text;
    }
    public void SetProgress(float progress)
    {
        this.progress = progress;
    }
}
