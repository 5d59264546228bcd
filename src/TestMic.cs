/*
 * Testing helpers for microphones and transforms: on start it logs each microphone's supported
 * frequency range and loops the selected device into this object's AudioSource. Context-menu
 * actions copy an object's pose relative to a device onto another object and log a byte count.
 */
using System;
using UnityEngine;

public class TestMic : MonoBehaviour
{
    public string AcitiveDeviceName = "Built-in Microphone";
    public int Freq = 44100;
    public int Number = 12000;
    public int Deviceid;
    public GameObject Device;
    public GameObject TestGo;
    public GameObject Mover;
    public Vector3 LocalPos;
    public Vector3 LocalEuler;
    [ContextMenu("Inspect")]

    public void SetInfo()
    {
        // Stores TestGo's position in Device's local space, then maps it back to world space for
        // Mover, so Mover lands on TestGo's world position.
        LocalPos = Device.transform.InverseTransformPoint(TestGo.transform.position);
        LocalEuler = Device.transform.InverseTransformDirection(TestGo.transform.eulerAngles);


        Mover.transform.position = Device.transform.TransformPoint(LocalPos);
        Mover.transform.eulerAngles = Device.transform.TransformDirection(LocalEuler);
    }


    [ContextMenu("ToByte")]

    public void ToByte()
    {
        // BitConverter.GetBytes on an int returns four bytes, so this logs 4.
        Debug.Log(BitConverter.GetBytes(10).Length);
    }


    void Start()
    {
        int minFreq;
        int maxFreq = 0;

        // Each device's minimum and maximum supported frequency is logged; the values are then
        // overwritten by the selected device's caps below.
        foreach (var item in Microphone.devices)
        {
            Microphone.GetDeviceCaps(item, out minFreq, out maxFreq);
            Debug.Log(string.Format(" {0} min {1} max{2}", item, minFreq, maxFreq));

        }
        var source = GetComponent<AudioSource>();

        // Deviceid indexes Microphone.devices directly, so it must be between zero and the device
        // count minus one or this throws.
        Microphone.GetDeviceCaps(Microphone.devices[Deviceid], out minFreq, out maxFreq);
        Debug.Log(string.Format(" {0} min {1} max{2}", Microphone.devices[Deviceid], minFreq, maxFreq));

        // Loops a 10 s buffer at the device maximum rate; a maxFreq of 0 means the device reports
        // any rate, and then Freq is used instead.
        source.clip = Microphone.Start(Microphone.devices[Deviceid], true, 10, maxFreq == 0 ? Freq : maxFreq);
        source.Play();

    }

    // Update is called once per frame
    void Update()
    {

    }
}
