/*
 * Turns captured frame sequences into video files. At Start it subscribes to
 * WebmCreator.OnHaveAllFrames and fetches the frames for the reported key. It encodes them on a
 * thread-pool task and moves the result into persistent data storage.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using NatSuite.Recorders;
using NatSuite.Recorders.Clocks;
using UnityEngine;

public class RuntimeInteractionsWebmCreator : SingletonMonoBehavior<RuntimeInteractionsWebmCreator>, IApplicationExistenceLifeCycle
{
    public void Start()
    {
        WebmCreator.OnHaveAllFrames += (x) =>
        {
            CreateWebm(WebmCreator.GetData(x), x);
        };
    }

    public async void CreateWebm((string name, List<Color32[]> frames, int frTime, Vector2Int vec2) data, string name)
    {
        var recorder = new MP4Recorder(data.vec2.x, data.vec2.y, data.frTime, 0, 0, 5909760, 3);
        var clock = new FixedIntervalClock(data.frTime, true);

        string tempFilePath = await Task.Run(() =>
        {
            foreach (var item in data.frames)
            {
                recorder.CommitFrame(item, clock.timestamp);
            }
            return recorder.FinishWriting();
        });

        // The file is named from the event's key rather than data.name, and is moved from the
        // recorder's temporary path to persistentDataPath plus that key and .webm.
        File.Move(tempFilePath, Application.persistentDataPath + "/" + name + ".webm");
        Debug.Log(tempFilePath);
    }
}
