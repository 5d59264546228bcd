using System;
using UnityEngine;
using uPromise;
using File = UnifiedIO.File;
using Path = UnifiedIO.Path;
using Directory = UnifiedIO.Directory;
namespace Frontline.Utils.KnowledgeBase
{
    internal static class PatternsUtils
    {
        /// <summary>
        /// Loads locally without coroutines. Useful so that features will not depend on un necessary files.
        /// </summary>
        /// <typeparam name="T">The type of the loaded object.</typeparam>
        /// <param name="localPath">Method that returns the file path.</param>
        /// <param name="deserializeResult">The method that deserializes the result from string.</param>
        /// <param name="callback">Method that is called once the file has been loaded. The method argument is the loaded object. May be null;</param>
        /// <param name="failedCallback">Method that is called if there was an error loading the file. May be null</param>
        internal static void LoadLocallyPattern<T>(Func<string> localPath, Func<string, T> deserializeResult, Action<T> callback, Action failedCallback = null)
        {
            // Each failure stage logs, calls failedCallback and returns, so callback runs only
            // after a successful read and deserialize.
            string path = localPath();
            string serializedData = "";
            T output = default;
            // A missing file is only a warning, because there may simply be no local copy yet.
            if (!IsFileExist(path))
            {
                Debug.LogWarning($"Failed to load local data: file not found");
                failedCallback?.Invoke();
                return;
            }


            try
            {
                serializedData = ReadFile(path);
            }
            catch (Exception e)
            {
                Debug.LogError($"Failed to load local data at path: \"{path}\".\nError: {e}");
                failedCallback?.Invoke();
                return;
            }

            try
            {
                output = deserializeResult(serializedData);
            }
            catch (Exception e)
            {
                Debug.LogError($"Failed to deserialize local data.\nError: {e}\nJson: {serializedData}");
                failedCallback?.Invoke();
                return;
            }

            // If the callback throws, failedCallback also runs, so both may be invoked for one
            // load.
            try
            {
                callback?.Invoke(output);
            }
            catch (Exception e)
            {
                Debug.LogError($"Failed to invoke callback after loading local data.\nError: {e}");
                failedCallback?.Invoke();
                return;
            }
        }

        /// <summary>
        /// With a null remoteLoad nothing is invoked, not even finalCallback. Exceptions from
        /// onResult or callback are logged but do not trigger failedCallback. finalCallback runs
        /// after both success and failure.
        /// </summary>
        internal static void RemoteLoadPattern<TResult, TPromiseData>(Func<Promise<TPromiseData>> remoteLoad, Func<TPromiseData, TResult> onResult, Action<TResult> callback, Action finalCallback, Action failedCallback = null)
        {
            if (remoteLoad is null)
            {
                Debug.LogWarning("Remote load function is null");
                return;
            }

            remoteLoad()
                .Then((TPromiseData data) =>
                {
                    try
                    {
                        callback?.Invoke(onResult(data));
                    }
                    catch (Exception e)
                    {
                        Debug.LogError($"Failed to invoke callback after loading remote data.\nError: {e}");
                    }
                })
                .Fail((e) => { Debug.LogError($"Failed to load remote data.\nError: {e}"); failedCallback?.Invoke(); })
                .Finally(() =>
                {
                    try
                    {
                        finalCallback?.Invoke();
                    }
                    catch (Exception e)
                    {
                        Debug.LogError($"Failed to invoke final callback after loading remote data.\nError: {e}");
                    }
                });


        }

        private static bool IsFileExist(string path) => File.Exists(path);
        private static string ReadFile(string path) => File.ReadAllText(path);
    }
}
