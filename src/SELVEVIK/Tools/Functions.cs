using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Frontline.ScriptableData.Events;
using SELVEVIK.Data.Users;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace SELVEVIK.Tools
{
    /// <summary>
    /// The application's shared helpers. The component hosts the coroutines of code that has no
    /// behaviour of its own (deferred calls, waits on a condition, file and image loads); it stays
    /// for the whole application, and is made on first use when no scene holds one. The static
    /// members are plain helpers and the hooks other modules fill in.
    /// </summary>
    public partial class Functions : SingletonMonoBehavior<Functions>, IApplicationExistenceLifeCycle, ISingletonLifeCycle
    {
        #region Fields
        /// <summary>
        /// Shown for participants who joined as guests.
        /// </summary>
        [Header("Avatars")]
        public Sprite guestAvatar;

        /// <summary>
        /// Raised when the loaded 3D content is unloaded and the application returns to its menus.
        /// </summary>
        public static UnityEvent OnUnloadData = new UnityEvent();

        /// <summary>
        /// Raised when closing a 3D scene begins, before its data is unloaded.
        /// </summary>
        public static Action OnStartClose3DScene;

        /// <summary>
        /// The XR dialog prefabs for far and near interaction, set by the AR standalone app.
        /// </summary>
        public static GameObject XRDialogPrefabFar;
        public static GameObject XRDialogPrefabNear;

        private const string CachedImagesFolder = "CachedImages";
        #endregion

        #region Instance
        /// <summary>
        /// The same as Instance.
        /// </summary>
        public static Functions instance => Instance;
        #endregion

        #region Deferred calls
        /// <summary>
        /// Runs the action after that many frames have passed.
        /// </summary>
        public Coroutine CallInXFrames(Action action, int frames = 1)
        {
            return StartCoroutine(CallInXFramesCo(action, frames));
        }

        private IEnumerator CallInXFramesCo(Action action, int frames)
        {
            for (int i = 0; i < frames; i++)
            {
                yield return null;
            }
            action?.Invoke();
        }

        /// <summary>
        /// Runs the action after that many seconds of scaled time.
        /// </summary>
        public Coroutine CallInXSecs(float seconds, Action action)
        {
            return StartCoroutine(CallInXSecsCo(seconds, action));
        }

        private IEnumerator CallInXSecsCo(float seconds, Action action)
        {
            yield return new WaitForSeconds(seconds);
            action?.Invoke();
        }

        /// <summary>
        /// Runs the actions in order, the first at once and each next one that many frames after
        /// the one before.
        /// </summary>
        public Coroutine CallSequence(int framesBetween, params Action[] actions)
        {
            return StartCoroutine(CallSequenceCo(framesBetween, actions));
        }

        private IEnumerator CallSequenceCo(int framesBetween, Action[] actions)
        {
            for (int i = 0; i < actions.Length; i++)
            {
                if (i > 0)
                {
                    for (int frame = 0; frame < framesBetween; frame++)
                    {
                        yield return null;
                    }
                }
                actions[i]?.Invoke();
            }
        }

        /// <summary>
        /// Checks the condition once a frame, from now on, and runs the action the first time it
        /// holds. With a positive frameDurationSec the wait ends after that many seconds and the
        /// action is dropped; zero or less waits without limit.
        /// </summary>
        public Coroutine ExecuteByCondition(Func<bool> condition, Action action, float frameDurationSec = -1f)
        {
            return StartCoroutine(WaitForCondition(condition, action, frameDurationSec));
        }

        /// <summary>
        /// The same wait as ExecuteByCondition.
        /// </summary>
        public Coroutine CallAfterConditionIsMet(Func<bool> condition, Action action, float timeout = -1f)
        {
            return StartCoroutine(WaitForCondition(condition, action, timeout));
        }

        /// <summary>
        /// The same wait as ExecuteByCondition, without limit, given up when the event is raised
        /// first.
        /// </summary>
        public Coroutine ExecuteByConditionWithCancelationEvent(Func<bool> condition, Action action, ScriptableEventInvoker cancelationEvent)
        {
            var listener = new ScriptableEventListener(cancelationEvent);
            bool canceled = false;
            Action cancel = () => canceled = true;
            listener += cancel;
            return StartCoroutine(WaitForCondition(() => canceled || condition(), () =>
            {
                listener -= cancel;
                if (!canceled)
                {
                    action?.Invoke();
                }
            }, -1f));
        }

        private IEnumerator WaitForCondition(Func<bool> condition, Action action, float timeout)
        {
            float startTime = Time.time;
            while (!condition())
            {
                if (timeout > 0 && Time.time - startTime >= timeout)
                {
                    yield break;
                }
                yield return null;
            }
            action?.Invoke();
        }

        /// <summary>
        /// Invokes the action after the delay, on the given behaviour's coroutines (so it is dropped
        /// if that behaviour goes first).
        /// </summary>
        public static Coroutine DelayInvoke(Action action, float seconds, MonoBehaviour host)
        {
            return host.StartCoroutine(DelayInvokeCo(action, seconds));
        }

        private static IEnumerator DelayInvokeCo(Action action, float seconds)
        {
            yield return new WaitForSeconds(seconds);
            action?.Invoke();
        }
        #endregion

        #region Activation
        /// <summary>
        /// Shows a heavy hierarchy over several frames: the object comes on with its children off,
        /// then the children that were on come back one a frame.
        /// </summary>
        public Coroutine SetGameObjectActiveIncremental(GameObject target)
        {
            return StartCoroutine(SetGameObjectActiveIncrementalCo(target));
        }

        private IEnumerator SetGameObjectActiveIncrementalCo(GameObject target)
        {
            var children = target.transform.Cast<Transform>().Where(child => child.gameObject.activeSelf).ToList();
            children.ForEach(child => child.gameObject.SetActive(false));
            target.SetActive(true);
            foreach (Transform child in children)
            {
                yield return null;
                child.gameObject.SetActive(true);
            }
        }
        #endregion

        #region Files
        /// <summary>
        /// Reads a text file of the streaming assets (or the file at a full path) and hands its text
        /// to the callback; a file that cannot be read is logged and the callback is not called.
        /// </summary>
        public Coroutine ReadTextFile(string fileName, Action<string> onRead)
        {
            return StartCoroutine(ReadTextFileCo(Path.Combine(Application.streamingAssetsPath, fileName), onRead));
        }

        private IEnumerator ReadTextFileCo(string path, Action<string> onRead)
        {
            if (!path.Contains("://"))
            {
                string text;
                try
                {
                    text = File.ReadAllText(path);
                }
                catch (Exception e)
                {
                    Debug.LogError($"Failed to read {path}: {e.Message}");
                    yield break;
                }
                onRead?.Invoke(text);
                yield break;
            }

            using (UnityWebRequest request = UnityWebRequest.Get(path))
            {
                yield return request.SendWebRequest();
                if (request.result != UnityWebRequest.Result.Success)
                {
                    Debug.LogError($"Failed to read {path}: {request.error}");
                    yield break;
                }
                onRead?.Invoke(request.downloadHandler.text);
            }
        }

        /// <summary>
        /// The path of a file under the persistent data folder, in the given sub folder when one is
        /// named; the folder is created.
        /// </summary>
        public static string GetPersistedFilename(string fileName, string folder = null)
        {
            string directory = string.IsNullOrEmpty(folder)
                ? Application.persistentDataPath
                : GetSavedFilesFolder(folder);
            Directory.CreateDirectory(directory);
            return Path.Combine(directory, fileName);
        }

        /// <summary>
        /// A folder under the persistent data folder, created if missing.
        /// </summary>
        public static string GetSavedFilesFolder(string folder)
        {
            string directory = Path.Combine(Application.persistentDataPath, folder);
            Directory.CreateDirectory(directory);
            return directory;
        }

        public static FileInfo[] GetFilesInFolder(string folder)
        {
            return new DirectoryInfo(folder).GetFiles();
        }

        /// <summary>
        /// The clip's samples and format, ready to be saved to a file.
        /// </summary>
        public static AudioClipSerialized Create(AudioClip clip)
        {
            var sampleData = new float[clip.samples * clip.channels];
            clip.GetData(sampleData, 0);
            return new AudioClipSerialized
            {
                name = clip.name,
                samples = clip.samples,
                channels = clip.channels,
                frequency = clip.frequency,
                sampleData = sampleData
            };
        }

        /// <summary>
        /// Replaces the characters a file name may not hold with underscores.
        /// </summary>
        public static string MakeValidFileName(string name)
        {
            char[] invalid = Path.GetInvalidFileNameChars();
            return new string(name.Select(c => invalid.Contains(c) ? '_' : c).ToArray());
        }
        #endregion

        #region Images
        /// <summary>
        /// Loads an image from a web address or a local file and hands back the sprite (scaled to
        /// fit resolution) with the address it came from. With isCached the image is kept in a file
        /// and the path handed back is that file's, which later loads read instead of the web. An
        /// empty address or a failed load calls onFail.
        /// </summary>
        public static void LoadImageFromUrl(string url, Action<(Sprite sprite, string path)> onLoaded, Action onFail = null, int resolution = 2048, bool isCached = false)
        {
            if (string.IsNullOrEmpty(url))
            {
                onFail?.Invoke();
                return;
            }
            Instance.StartCoroutine(LoadImageFromUrlCo(url, onLoaded, onFail, resolution, isCached));
        }

        private static IEnumerator LoadImageFromUrlCo(string url, Action<(Sprite sprite, string path)> onLoaded, Action onFail, int resolution, bool isCached)
        {
            string cachedPath = isCached ? GetPersistedFilename(CacheName(url), CachedImagesFolder) : null;
            string localPath = File.Exists(url) ? url : cachedPath != null && File.Exists(cachedPath) ? cachedPath : null;
            byte[] bytes;
            if (localPath != null)
            {
                bytes = File.ReadAllBytes(localPath);
            }
            else
            {
                using (UnityWebRequest request = UnityWebRequest.Get(url))
                {
                    yield return request.SendWebRequest();
                    if (request.result != UnityWebRequest.Result.Success)
                    {
                        Debug.LogError($"Failed to load image {url}: {request.error}");
                        onFail?.Invoke();
                        yield break;
                    }
                    bytes = request.downloadHandler.data;
                }
            }

            var texture = new Texture2D(2, 2);
            if (!texture.LoadImage(bytes))
            {
                Debug.LogError($"Failed to read image {url}");
                onFail?.Invoke();
                yield break;
            }
            if (cachedPath != null && localPath == null)
            {
                File.WriteAllBytes(cachedPath, bytes);
                localPath = cachedPath;
            }
            onLoaded?.Invoke((ToSprite(texture, resolution), localPath ?? url));
        }

        private static string CacheName(string url)
        {
            using (var md5 = MD5.Create())
            {
                return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(url))).Replace("-", "");
            }
        }

        /// <summary>
        /// Deletes the images LoadImageFromUrl kept.
        /// </summary>
        public static void ClearCachedImages()
        {
            string directory = Path.Combine(Application.persistentDataPath, CachedImagesFolder);
            if (Directory.Exists(directory))
            {
                Directory.Delete(directory, true);
            }
        }

        /// <summary>
        /// A sprite of the encoded image, scaled down to fit maxsize on its longer side.
        /// </summary>
        public static Sprite ToSprite(byte[] bytes, int maxsize = 2048)
        {
            var texture = new Texture2D(2, 2);
            texture.LoadImage(bytes);
            return ToSprite(texture, maxsize);
        }

        /// <summary>
        /// A sprite of the whole texture, scaled down to fit maxsize on its longer side.
        /// </summary>
        public static Sprite ToSprite(Texture2D texture, int maxsize = 2048)
        {
            if (texture.width > maxsize || texture.height > maxsize)
            {
                float scale = Mathf.Min((float)maxsize / texture.width, (float)maxsize / texture.height);
                texture = Scaled(texture, Mathf.Max(1, Mathf.FloorToInt(texture.width * scale)), Mathf.Max(1, Mathf.FloorToInt(texture.height * scale)));
            }
            return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 100f);
        }

        private static Texture2D Scaled(Texture2D source, int width, int height)
        {
            var result = new Texture2D(width, height);
            var pixels = new Color[width * height];
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    pixels[y * width + x] = source.GetPixel(x * source.width / width, y * source.height / height);
                }
            }
            result.SetPixels(pixels);
            result.Apply();
            return result;
        }
        #endregion

        #region Bounds and layers
        /// <summary>
        /// The box around every renderer of the object and its children; a box of no size at the
        /// object's position when none renders.
        /// </summary>
        public static Bounds GetMaxBounds(GameObject gameObject)
        {
            Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>();
            if (renderers.Length == 0)
            {
                return new Bounds(gameObject.transform.position, Vector3.zero);
            }
            Bounds bounds = renderers[0].bounds;
            foreach (Renderer renderer in renderers.Skip(1))
            {
                bounds.Encapsulate(renderer.bounds);
            }
            return bounds;
        }

        public static Bounds GetObjectFullSize(Transform transform)
        {
            return GetMaxBounds(transform.gameObject);
        }

        public static void SetLayerRecursively(GameObject gameObject, int layer)
        {
            gameObject.layer = layer;
            foreach (Transform child in gameObject.transform)
            {
                SetLayerRecursively(child.gameObject, layer);
            }
        }

        /// <summary>
        /// Destroys the objects and empties the list.
        /// </summary>
        public static void DestroyList(System.Collections.Generic.List<GameObject> gameObjects)
        {
            foreach (GameObject gameObject in gameObjects)
            {
                Destroy(gameObject);
            }
            gameObjects.Clear();
        }

        /// <summary>
        /// Scenes opened from asset bundles (the digital twins) are not in the build list.
        /// </summary>
        public static bool IsSceneAssetBundle(Scene scene)
        {
            return scene.buildIndex < 0;
        }
        #endregion

        #region UI
        /// <summary>
        /// Lays out the children of the element first, then the element, so that each measures
        /// children already laid out.
        /// </summary>
        public static void ForceRebuild(RectTransform rectTransform)
        {
            if (!rectTransform)
            {
                return;
            }
            foreach (Transform child in rectTransform)
            {
                ForceRebuild(child as RectTransform);
            }
            LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransform);
        }

        /// <summary>
        /// Shows the user's picture in the avatar image, or, while it loads and when there is none,
        /// the user's colour with the initials over it.
        /// </summary>
        public static void SetAvatar(AppUser user, Image avatar, TMP_Text initials)
        {
            avatar.sprite = null;
            avatar.color = GetColor(user.AvatarBackground);
            initials.text = user.GetInitials();
            if (!IsValidIconUrl(user.UserIcon))
            {
                return;
            }
            LoadImageFromUrl(user.UserIcon, result =>
            {
                avatar.sprite = result.sprite;
                avatar.color = Color.white;
                initials.text = string.Empty;
            }, null, 256, true);
        }

        /// <summary>
        /// An empty icon or "default" means the user has no picture.
        /// </summary>
        public static bool IsValidIconUrl(string url)
        {
            return !string.IsNullOrEmpty(url) && url != "default";
        }

        /// <summary>
        /// A gradient from one colour (and its alpha) to the other.
        /// </summary>
        public static Gradient GenGradient(Color from, Color to)
        {
            var gradient = new Gradient();
            gradient.SetKeys(
                new[] { new GradientColorKey(from, 0f), new GradientColorKey(to, 1f) },
                new[] { new GradientAlphaKey(from.a, 0f), new GradientAlphaKey(to.a, 1f) });
            return gradient;
        }

        /// <summary>
        /// The screen's diagonal in inches, from its size in pixels and its dots per inch.
        /// </summary>
        public static float DeviceDiagonalSizeInInches()
        {
            float width = Screen.width / Screen.dpi;
            float height = Screen.height / Screen.dpi;
            return Mathf.Sqrt(width * width + height * height);
        }

        /// <summary>
        /// Tablets and larger screens (a diagonal over 8 inches) get the big layout; iPhones never do.
        /// </summary>
        public static bool IsBigLayout()
        {
            return !SystemInfo.deviceModel.ToLower().Contains("iphone") && DeviceDiagonalSizeInInches() > 8f;
        }

        /// <summary>
        /// The colour of an HTML colour string such as "#3A7BD5"; white when it does not parse.
        /// </summary>
        public static Color GetColor(string htmlColor)
        {
            return ColorUtility.TryParseHtmlString(htmlColor, out Color color) ? color : Color.white;
        }
        #endregion

        #region Text
        /// <summary>
        /// An address that parses as a whole, with no display name around it.
        /// </summary>
        public static bool IsEmailValid(string email)
        {
            try
            {
                return new MailAddress(email).Address == email;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// The text without its HTML tags, with entities decoded.
        /// </summary>
        public static string ParseHtmlText(string text)
        {
            return WebUtility.HtmlDecode(Regex.Replace(text ?? string.Empty, "<.*?>", string.Empty));
        }

        /// <summary>
        /// A step's text as the user reads it: its marks filled in, as for the spoken text
        /// (<see cref="ParseText"/>).
        /// </summary>
        public static string ProcessTextForNaming(string text)
        {
            return ParseText(text);
        }

        /// <summary>
        /// The same text always gives the same digits; with limitLength they are cut to 9.
        /// </summary>
        public static string StringToInt(string text, bool limitLength)
        {
            uint hash = 2166136261;
            foreach (char c in text)
            {
                hash = (hash ^ c) * 16777619;
            }
            string digits = hash.ToString();
            return limitLength && digits.Length > 9 ? digits.Substring(0, 9) : digits;
        }

        /// <summary>
        /// A random number of that many digits, with no leading zero.
        /// </summary>
        public static string GetRandom10DigitsNumber(int length)
        {
            var random = new System.Random();
            var digits = new StringBuilder();
            digits.Append(random.Next(1, 10));
            for (int i = 1; i < length; i++)
            {
                digits.Append(random.Next(0, 10));
            }
            return digits.ToString();
        }
        #endregion

        #region Dates
        private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// The UTC time that many seconds after 1 January 1970.
        /// </summary>
        public static DateTime UnixToDateTime(double unixTimeStamp)
        {
            return UnixEpoch.AddSeconds(unixTimeStamp);
        }

        /// <summary>
        /// The day relative to today ("Today", "Yesterday", "Tomorrow", "3 days ago", "In 3 days"),
        /// followed by the time of day when withTime is set.
        /// </summary>
        public static string GetDaysAgo(DateTime date, bool withTime = true)
        {
            int days = (date.Date - DateTime.Now.Date).Days;
            string day = days == 0 ? "Today"
                : days == -1 ? "Yesterday"
                : days == 1 ? "Tomorrow"
                : days < 0 ? $"{-days} days ago"
                : $"In {days} days";
            return withTime ? $"{day} {date:HH:mm}" : day;
        }

        /// <summary>
        /// Whole seconds since 1 January 1970 UTC; a time that is not UTC is taken as local.
        /// </summary>
        public static int DatetimetoUnix(DateTime dateTime)
        {
            return (int)(dateTime.ToUniversalTime() - UnixEpoch).TotalSeconds;
        }
        #endregion
    }
}
