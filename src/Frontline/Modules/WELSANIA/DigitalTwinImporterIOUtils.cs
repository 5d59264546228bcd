/*
 * File helpers for opening a digital twin: reading its trailer, checking its format version,
 * copying the leading scene section into a uniquely named temp file, loading the scene GameObject
 * from it through ES3, and decrypting mesh blobs. The trailer is 8 bytes of scene size, 4 of
 * object count and a final 4-byte version.
 */
using System;
using System.IO;
using Cysharp.Threading.Tasks;
using SELVEVIK.FunctionalPatterns;
using Teldazo.Modules.WELSANIA;
using UnityEngine;

namespace Frontline.Modules.WELSANIA
{
    public static class DigitalTwinImporterIOUtils
    {
        internal static string TempPath(string path)
        {
            // The new Guid gives each call its own file name, so two imports of the same twin
            // write separate temp files.
            return Path.Combine(
                Application.persistentDataPath,
                $"{Path.GetFileNameWithoutExtension(path)}{Guid.NewGuid()}Scene.tmp"
            );
        }

        internal static void ExtractSceneFile(string path, string tempPath, long sceneSize)
        {
            DeleteSceneFile(tempPath);
            
            using var originalFile = new FileStream(path, FileMode.Open, FileAccess.Read);
            using var sceneFile = new FileStream(tempPath, FileMode.Create, FileAccess.Write);
            
            byte[] buffer = new byte[4096];
            // The scene section starts at byte 0 of the twin file and only its first sceneSize
            // bytes are copied; 10000 copies as 4096, 4096 and 1808.
            var position = sceneSize;
            
            while (position > 0)
            {
                var chunkSize = (int)Mathf.Min(position, buffer.Length);
                var bytesRead = originalFile.Read(buffer, 0, chunkSize);
                
                if (bytesRead == 0) break;
                
                sceneFile.Write(buffer, 0, bytesRead);
                position -= bytesRead;
            } 
        }

        internal static async UniTask<GameObject> LoadSceneFile(string path, ES3Settings settings)
        {
            // Pool and process state are cleared before each load, and settings.path is
            // overwritten on the caller's object.
            ES3.ResetGameObjectsPool(settings);
            settings.ResetGameObjectProcess();
            settings.path = path;
            return await ES3.LoadAsync<GameObject>("Scene", settings);
        }
        
        internal static void DeleteSceneFile(string tempPath)
        {
            if (File.Exists(tempPath))
            {
                File.Delete(tempPath);
            }
        }
        internal static (long, int) GetSceneSize(string filePath)
        {
            using var fileStream = new FileStream(filePath, FileMode.Open);
            // Starts 16 bytes from the end and reads 12, leaving the last 4 for
            // GetWelsaniaVersion.
            fileStream.Seek(-16, SeekOrigin.End);
            var buffer = new byte[8];
            fileStream.Read(buffer, 0, 8);
            var sceneSize = BitConverter.ToInt64(buffer);
            
            buffer = new byte[4];
            fileStream.Read(buffer, 0, 4);
            var gameObjectsCount = BitConverter.ToInt32(buffer);
            
            return (sceneSize, gameObjectsCount);
        }
        
        internal static int GetWelsaniaVersion(string filePath)
        {
            using var fileStream = new FileStream(filePath, FileMode.Open);
            fileStream.Seek(-4, SeekOrigin.End);
            var buffer = new byte[4];
            fileStream.Read(buffer, 0, 4);
            return BitConverter.ToInt32(buffer);
        }

        /// <summary>
        /// Some(path) only for an existing file whose version is 1 or lower; a version of 2 or a
        /// missing file gives None.
        /// </summary>
        internal static Option<string> ValidateWelsaniaVersion(string path) =>
            !File.Exists(path)
                ? Option.None
                : GetWelsaniaVersion(path) <= 1
                    ? (Option<string>) path
                    : Option.None;

        internal static byte[] Decrypt(byte[] buffer)
        {
            return ES3.DecryptBytes(buffer, DigitalTwinUtils.DigitalTwinES3Settings.encryptionPassword);
        }
    }
}
