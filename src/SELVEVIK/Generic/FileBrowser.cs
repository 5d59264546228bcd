/*
 * Lets the user pick a single file through a standalone native open-file dialog and hands its
 * contents to caller callbacks as raw bytes, the bytes plus the path, a UTF-8 string or a Sprite.
 * Each public loader calls PickFile first, whose path callback goes to ReadFile. ReadFile runs a
 * coroutine on Functions.instance, which loads the data from disk or through a web request. The
 * last path read is kept so GetFileName can report it from inside an onLoad callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using System.Security.Cryptography;
using SELVEVIK.Data;
using SELVEVIK.Static;
using SELVEVIK.Tools;
using UnityEngine.Events;
using UnityEngine.Networking;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace SELVEVIK.Generic
{
    /// <summary>
    /// A generic file browser allowing different input methods.
    /// (Static one just pops open full OFD)
    /// 
    /// 
    /// Each opens a file resulting in a byte array, that can be used via action callback.
    /// 
    /// </summary>
    [CreateAssetMenu(menuName = "ScriptableObjects/Systems/File Browser", fileName = "New File Browser")]
    public class FileBrowser : ScriptableObject
    {
        /// <summary>
        /// Set by PickFile after its callback returns and by ReadFile_IE just before onLoad fires,
        /// so inside onLoad it holds the path being loaded, or null after a cancelled pick.
        /// </summary>
        private string lastLoadedFilePath;

        /// <summary>
        /// Receives the sprite picked through the "Load Pic Test" context menu; it is left alone
        /// when unassigned.
        /// </summary>
        public Image testImage;

        /// <summary>
        /// The basic load function, first by file, then prompts the load and extracts the bytes.
        ///
        /// This is what all the default methods call to.
        /// </summary>
        /// <param name="onLoad"></param>
        /// <param name="allowedTypes"></param>
        public void LoadFile(UnityAction<byte[]> onLoad, string[] allowedTypes = null)
        {
            PickFile(path =>
            {
                ReadFile(path, onLoad);
            }, allowedTypes);
        }
        
        public void LoadFile(UnityAction<byte[], string> onLoad, string[] allowedTypes = null)
        {
            PickFile(path =>
                {
                    // The lambda captures path, so the caller gets the bytes together with the
                    // path they came from.
                    ReadFile(path, (bytes) => { onLoad.Invoke(bytes, path); });
                }, allowedTypes
            );
        }

        public void LoadPic(UnityAction<Sprite> onLoad, bool limitTypes = true, int maxSize = -1)
        {
	        // Only applied when limitTypes is true; with false the dialog shows every file type.
	        string[] imageTypes = {"png", "jpg"};
            PickFile(path =>
                {
                    ReadFile(path, fileData =>
                    {
                        Texture2D tex = TexFromBytes(fileData, maxSize);
                        onLoad?.Invoke(SpriteFromTex(tex));
                    });
                }, limitTypes ? imageTypes : null
            );
        }

        /// <summary>
        /// The text is decoded twice, once for the log line and once for the callback; a cancelled
        /// pick only logs and never calls onLoad.
        /// </summary>
        public void LoadTextFile(UnityAction<string> onLoad)
        {
            PickFile(path =>
            {
                if (!string.IsNullOrEmpty(path))
                {
                    ReadFile(path, fileData =>
                    {
                        Debug.Log("Loaded file with " + System.Text.Encoding.UTF8.GetString(fileData));
                        onLoad?.Invoke(System.Text.Encoding.UTF8.GetString(fileData));
                    });
                }
                else
                {
                    Debug.Log("File picked none");
                }
            }, null);
        }

        public void PickFile(UnityAction<string> onPicked, string[] allowedTypes = null)
        {
	        // A null filter array shows all files; otherwise one filter labelled "files" lists the
	        // allowed extensions.
	        SFB.ExtensionFilter[] extensionFilters = null;
	        if (allowedTypes != null)
	        {
		        extensionFilters = new[] { new SFB.ExtensionFilter("files", allowedTypes) };
	        }
	        // Multiselect is off, so at most one path comes back, and a cancelled dialog yields an
	        // empty array.
	        var paths = SFB.StandaloneFileBrowser.OpenFilePanel("Select File", "", extensionFilters , false);
            if (paths.Length == 0) { 
                onPicked?.Invoke(null);
                return;
            }
            var path = paths[0];
            Debug.Log($"Got image {paths}, {path}");
            onPicked?.Invoke(path);
            lastLoadedFilePath = path;
        }

        private void ReadFile(string filePath, UnityAction<byte[]> onLoad)
        {
            // A ScriptableObject cannot run coroutines itself, so the shared Functions.instance
            // hosts this one.
            Functions.instance.StartCoroutine(ReadFile_IE(filePath, onLoad));
        }

        private IEnumerator ReadFile_IE(string filePath, UnityAction<byte[]> onLoad)
        {
            byte[] fileData = null;
            if (filePath != null) {
                // Paths containing "://" are fetched with UnityWebRequest across at least one
                // frame; plain paths are read at once, so onLoad fires before StartCoroutine
                // returns.
                if (filePath.Contains("://") || filePath.Contains(":///")) {
                    var www = UnityWebRequest.Get(filePath);
                    yield return www.SendWebRequest();
                    fileData = www.downloadHandler.data;
                } else {
                    fileData = File.ReadAllBytes(filePath);
                }
            }
            
            // Set before onLoad so GetFileName inside the callback sees this path.
            lastLoadedFilePath = filePath;
            onLoad?.Invoke(fileData);
        }

        private Texture2D TexFromBytes(byte[] data, int maxSize = -1)
        {
            // The 2x2 size is a placeholder, because LoadImage resizes the texture to the decoded
            // image.
            var tex = new Texture2D(2, 2);
            tex.LoadImage(data);
            if (maxSize > 0 && Mathf.Max(tex.width, tex.height) > maxSize)
            {
                // The long side is clamped to maxSize and the aspect ratio kept, e.g. 4000x2000
                // with maxSize 1000 gives ratio 2 and 1000x500, while 1000x2000 with maxSize 500
                // gives 250x500. Squares take the else branch.
                var ratio = (float)tex.width / tex.height;
                int width, height;
                if (tex.width > tex.height)
                {
                    width = maxSize;
                    height = (int)(maxSize / ratio);
                } else
                {
                    width = (int)(maxSize * ratio);
                    height = maxSize;
                }
                
                SELVEVIK_Battlehub.Utils.TextureScale.Bilinear(tex, width, height);
            }
            return tex;
        }

        private Sprite SpriteFromTex(Texture2D tex)
        {
            // The sprite covers the whole texture and pivots on its centre.
            return Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
        }

        [UnityEngine.ContextMenu("Load Pic Test")]
        public void LoadPicTest()
        {
            LoadPic(sprite =>
            {
                if(testImage)
                    testImage.sprite = sprite;
            });
        }

        [UnityEngine.ContextMenu("Load Text Test")]
        public void LoadTextTest()
        {
            LoadTextFile(text => Debug.Log("Loaded text: " + text));
        }

        // Get the file name form the latest selected file path, must be called in onLoad callback.
        public string GetFileName()
        {
	        // For "C:/pics/a.png" this returns "a.png"; with no path stored it returns null.
	        return String.IsNullOrEmpty(lastLoadedFilePath) ? null : Path.GetFileName(lastLoadedFilePath);
        }
    }
}
