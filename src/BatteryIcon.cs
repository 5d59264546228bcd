/*
 * Polls the device battery every five seconds and shows it as a percentage and a slider value. It
 * speaks a one-time low warning at 20 percent or less and a critical one at 5 percent or less,
 * using static flags shared by every instance.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;


public class BatteryIcon : MonoBehaviour {
  
    public Slider BatLevel;
    public Image BatterColorHolder;
    public Color MaxBatteryColor;
    public Color LowBatteryColor;
    public TextMeshProUGUI BatteryTextindicator;
    //bool for device notification
    public static bool Did15PercentNotice;
    public static bool Did5PercentNotice;

    // Use this for initialization
    void Start () {
        InvokeRepeating("UpdateBatteryLevel", 0, 5);
	}
	
	
    void UpdateBatteryLevel()
    {
        // Skips readings of zero or below, which covers the -1 Unity reports when the battery
        // level is unavailable.
        if (SystemInfo.batteryLevel > 0)
        {
            // A level of 0.473 shows as "47%".
            BatteryTextindicator.text = (SystemInfo.batteryLevel * 100).ToString("F0") + "%";
            BatLevel.value = SystemInfo.batteryLevel;
            BatterColorHolder.color = (MaxBatteryColor + LowBatteryColor)/2;
            // Rising above 20 percent after the low notice re-arms both warnings.
            if (SystemInfo.batteryLevel * 100 > 20 && Did15PercentNotice)
            { Did15PercentNotice = false; Did5PercentNotice = false; }
            if (SystemInfo.batteryLevel * 100 <= 20 && SystemInfo.batteryLevel * 100 > 5 && Did15PercentNotice == false && Did5PercentNotice == false)
            {
                Did15PercentNotice = true;
                SystemAudioManager.Instance.SayText("Device battery is running low. You will experience reduced functionality. Kindly recharge unit for full functionality. ");
            }
            //Upgrade notification to voice for battery low
            if (SystemInfo.batteryLevel * 100 <= 5 && Did5PercentNotice == false)
            {
                Did5PercentNotice = true;
                SystemAudioManager.Instance.SayText("Device battery is critically low. Kindly recharge unit for full functionality. ");
            }
        }
    }
}
