/*
 * Low-level file steps of a digital twin export: saving scene data to the temp file, measuring it,
 * copying the mesh file's bytes into the twin file, writing the size trailer and encrypting mesh
 * blobs.
 */
using System;
using System.IO;
using SELVEVIK.Data;
using Teldazo.Modules.WELSANIA;
using UnityEngine;

namespace Frontline.Modules.WELSANIA
{
    internal static class DigitalTwinExporterIOUtils
    {
        internal static void SaveSizes(FileStream digitalTwinFileStream, DigitalTwinExportingData data)
        {
            // Writes 8 bytes of scene size, then 4 bytes of object count, which the importer's
            // GetSceneSize reads back in this order from 16 bytes before the file end.
            digitalTwinFileStream.Write(BitConverter.GetBytes(data.SceneDataSize));
            digitalTwinFileStream.Write(BitConverter.GetBytes(data.GameObjectsCount));
        }
        
        internal static void SaveSceneData(DigitalTwinExportingData exportingData)
        {
            Debug.Log("Start saving scene data");
            ES3.Save("Data", exportingData.WelsaniaMeshSerializationData, exportingData.TempPath, DigitalTwinUtils.DigitalTwinES3Settings);
            ES3.Save("Scene", exportingData.Root, exportingData.TempPath, DigitalTwinUtils.DigitalTwinES3Settings);
            Debug.Log("Scene data saved successfully");
        }
        internal static void ComputeSceneDataSize(DigitalTwinExportingData exportingData)
        {
            // Reflects the scene data only when called after SaveSceneData has written the temp
            // file.
            exportingData.SceneDataSize = new FileInfo(exportingData.TempPath).Length;
        }
        internal static void CopyMeshFileToDigitalTwinFile(FileStream meshesFileStream, FileStream digitalTwinFileStream)
        {
            Debug.Log("Start combining meshes file with digital twin file");

            var buffer = new byte[4096];
            // The mesh stream's current position is taken as its length, so it must still sit at
            // the end of what was written; 10000 bytes copy as 4096, 4096 and 1808.
            var totalBytes = meshesFileStream.Position;
            meshesFileStream.Seek(0, SeekOrigin.Begin);

            var bytesLeft = totalBytes;
            while (bytesLeft > 0)
            {
                var chunkSize = (int) Math.Min(bytesLeft, buffer.Length);
                var bytesRead = meshesFileStream.Read(buffer, 0, chunkSize);
                if (bytesRead == 0)
                {
                    break;
                }
                
                digitalTwinFileStream.Write(buffer, 0, bytesRead);
                bytesLeft -= bytesRead;
            }
            
            Debug.Log("Meshes file combined with digital twin file successfully");
        }

        internal static byte[] Encrypt(byte[] buffer)
        {
            // Uses the same ES3 password as the importer's Decrypt, so blobs read back only with
            // matching settings.
            return ES3.EncryptBytes(buffer, DigitalTwinUtils.DigitalTwinES3Settings.encryptionPassword);
        }
    }
}
