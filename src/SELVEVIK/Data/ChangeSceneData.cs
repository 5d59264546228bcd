/*
 * Carries a scene change request: the scene's integer id, the additive, async and reload flags,
 * and callbacks for unload, load progress and completion. The constants name the scene ids.
 */
using System;

namespace SELVEVIK.Data
{
    public class ChangeSceneData
    {
        public int SceneId;
        public bool IsAdditive;
        public Action UnloadCallback;
        public bool Async;
        public Action<float> ProgressCallback;
        public Action SceneLoadedCallback;
        public bool Reload;

        public const int ASSETBUNDLE_SCENE = -1;
        public const int LOGIN_SCENE = 0;
        public const int MAIN_SCENE = 1;
        public const int THREED_SCENE = 2;
        public const int IMMERSIVE_ROOM = 3;
        public const int FRONTLINE_DIGITAL_TWIN_SCENE = 4;
        public const int NEW_DIGITAL_TWIN_SCENE = 5;
        public const int XR_IMMERSIVE_ROOM = 2;
    }
}
