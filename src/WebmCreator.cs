/*
 * Renders interaction previews into a static list of frame textures at a fixed 15 FPS and 480x360,
 * for encoding elsewhere. CreateInteractionPreview scrubs the interaction across its duration.
 * Each step renders the camera into a temporary RenderTexture and reads it into a Texture2D. It
 * then raises OnHaveAllFrames with the name; a subscriber can call GetData during that event to
 * get the pixels and the .webm target path. The frames live in one shared static list, so captures
 * must not overlap.
 */
using SELVEVIK.Data;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SELVEVIK.NetworkManagement.Core;
using UnityEngine;
using System;
using UnityEngine.Playables;
using SELVEVIK.Interactions;
using SELVEVIK;
using SELVEVIK.Procedure;
using SELVEVIK.RuntimeManagment;
using SELVEVIK.Tools;
using Frontline.ScriptableData;

    public static class WebmCreator
    {
        const int FPS = 15;
        static readonly Vector2Int resolution = new Vector2Int(480, 360);
        /// <summary>
        /// Holds every frame of the most recent capture; Clear destroys the textures and empties
        /// the list.
        /// </summary>
        static List<Texture2D> texturesArray = new List<Texture2D>();

        public static Action<string> OnHaveAllFrames;

        static void Clear()
        {
            foreach (var texture in texturesArray)
                if (texture != null)
                    GameObject.Destroy(texture);
            texturesArray.Clear();
        }

        /// <summary>
        /// Returns null when no frame was taken; otherwise returns the path without an extension.
        /// Frames stay in the list until the next Clear.
        /// </summary>
        public static string CreateInteractionPreview(InteractiveIOUI interaction, Camera camera) {
            CreateInteractionSnapshotsArray(interaction, camera);
            if (texturesArray.Count == 0)
                return null;
            OnHaveAllFrames?.Invoke(interaction.gameObject.name);
            return Path.Combine(Application.persistentDataPath, interaction.gameObject.name);
        }

        public static string CreateInteractionPreview(string name, InteractionBase interaction, camera camera)
        {
            name = name.ReplaceIlegalCharacters();
            CreateInteractionSnapshotsArray(interaction, camera);
            if (texturesArray.Count == 0)
                return null;
            OnHaveAllFrames?.Invoke(name);
            // Frames are released right after the event, so subscribers must read them through
            // GetData synchronously inside their handler.
            Clear();
            return Path.Combine(Application.persistentDataPath, name);
        }

        /// <summary>
        /// Converts each frame to a Color32 array at call time, so it only works while the frames
        /// are still held.
        /// </summary>
        public static (string, List<Color32[]>, int, Vector2Int) GetData(string name)
        {
            return (
                Path.Combine(Application.persistentDataPath, name + ".webm"),
                texturesArray.Select(texture => texture.GetPixels32()).ToList(),
                FPS, resolution
                );
        }

        static string CreateWebm(string name)
        {
            return "";
        }

        /// <summary>
        /// Renders into a fresh RenderTexture, makes it active so ReadPixels copies from it, then
        /// resets the target and active texture so the camera draws normally again.
        /// </summary>
        static void TakeSnapshot(Camera camera)
        {
            if (camera == null)
                return;
            RenderTexture screenTexture = new RenderTexture(resolution.x, resolution.y, 32);
            camera.targetTexture = screenTexture;
            Texture2D snapshot = new Texture2D(resolution.x, resolution.y, TextureFormat.RGBA32, false);
            camera.Render();
            RenderTexture.active = screenTexture;
            snapshot.ReadPixels(new Rect(0, 0, resolution.x, resolution.y), 0, 0);
            camera.targetTexture = null;
            RenderTexture.active = null;
            GameObject.Destroy(screenTexture);
            texturesArray.Add(snapshot);
        }

        static void CreateInteractionSnapshotsArray(InteractiveIOUI interaction, Camera camera)
        {
            Clear();
            if (interaction == null || camera == null)
                return;
            var duration = interaction.ReleventPlayableDirector != null ? (float)interaction.ReleventPlayableDirector.duration : interaction.InteractionLength;
            if (duration <= 0)
                return;
            // For example, a duration of 2 s gives 30 frames 1/15 s apart. The inclusive loop
            // below then samples about 31 times, though float accumulation can drop the last one.
            int frames = Mathf.RoundToInt(duration * FPS);
            float stepTime = duration / frames;
            var director = interaction.ReleventPlayableDirector;
            if (director == null)
                return;
            director.RebuildGraph();
            Clear();
            
            // The pose is saved because ZoomOnObjects may move the camera; it is written back
            // after the loop.
            Vector3 position = camera.transform.position;
            Vector3 euler = camera.transform.eulerAngles;
            
            if (interaction.CameraLocation == null) {
                Functions.ZoomOnObjects(interaction.ActivatorObjects, camera.gameObject);
            }
            
            for (float i = 0; i <= duration; i += stepTime)
            {
                // Setting time and calling Evaluate applies the timeline pose at that instant
                // without playing the director.
                director.time = i;
                director.Evaluate();
                TakeSnapshot(camera);
            }

            camera.transform.position = position;
            camera.transform.eulerAngles = euler;
        }

        static void CreateInteractionSnapshotsArray(InteractionBase interaction, camera camera)
        {
            // Set before the early returns, each of which clears it again.
            InteractionBase.CreatingPreview = true;
            if (interaction == null || camera == null)
            {
                InteractionBase.CreatingPreview = false;
                return;
            }
            // A negative time means no preview; zero is accepted and handled by the step below.
            var duration = interaction.GetInteractionTime();
            if (duration < 0)
            {
                InteractionBase.CreatingPreview = false;
                return;
            }
            int frames = Mathf.RoundToInt(duration * FPS);
            // A zero duration gives a step of 1, so the loop renders a single frame at time 0. A 3
            // s interaction gives 45 frames spaced 1/15 s apart.
            float stepTime = duration == 0 ? 1 : duration / frames;
            (SerializedTransform cameraPosition, float cameraFov) = interaction.GetCameraStartLocation();
            if (cameraPosition == null)
            {
                InteractionBase.CreatingPreview = false;
                return;
            }
            Clear();
            
            // The holder's state is saved before the camera moves to the interaction's start
            // location, and restored after the last frame.
            var currentState = camera.GetState();
            camera.MoveToLocation(cameraPosition.position.getVector(), cameraPosition.euler.getVector(), cameraFov, 0);
            
            for (float i = 0; i <= duration; i += stepTime)
            {
                // Each step drives the interaction to time i and forces a render before the
                // holder's MainCamera is snapshotted.
                interaction.ProcessTime(i);
                interaction.ForceRender();
                TakeSnapshot(camera.MainCamera);
            }
            camera.RestoreState(currentState);
            InteractionBase.CreatingPreview = false;
        }
    }
