using UnityEngine.UI;
using UnityEngine;

/// <summary>
/// Drives Time.timeScale from a slider that starts at normal speed.
/// </summary>
public class SpeedManager : MonoBehaviour
{
    public Slider SliderRef;
    // Start is called before the first frame update
    void Start()
    {
        SliderRef.value = 1;
    }

    public void SetSpeedSlider(float speed)
    {
        // Zero pauses time-scaled updates; values above one speed them up.
        Time.timeScale = speed;
    }
    // Update is called once per frame
    void Update()
    {

    }
}
