// Stand-in for the Unity engine (UnityEngine.Rendering): AsyncGPUReadback. There is no GPU: a request
// copies the texture's pixels (the asked mip level, each side halved per level) at once, and its
// callback runs on the main thread at the start of the next frame, as the engine's does a frame later.
// NativeArray (Unity.Collections) stands here for the readback's data: a plain managed array.
using System;
using Unity.Collections;
using UnityEngine.StandIn;

namespace UnityEngine.Rendering
{
    public struct AsyncGPUReadbackRequest
    {
        private byte[] m_Data;

        internal AsyncGPUReadbackRequest(byte[] data, int width, int height)
        {
            m_Data = data;
            this.width = width;
            this.height = height;
        }

        public bool done => true;
        public bool hasError => m_Data == null;
        public int width { get; }
        public int height { get; }

        public NativeArray<T> GetData<T>(int layer = 0) where T : struct
        {
            if (m_Data == null)
            {
                throw new InvalidOperationException("Cannot access the data as it is not available");
            }
            var items = new T[m_Data.Length / System.Runtime.InteropServices.Marshal.SizeOf<T>()];
            Buffer.BlockCopy(m_Data, 0, items, 0, items.Length * System.Runtime.InteropServices.Marshal.SizeOf<T>());
            return new NativeArray<T>(items, Allocator.Temp);
        }
    }

    public static class AsyncGPUReadback
    {
        public static AsyncGPUReadbackRequest Request(Texture src, int mipIndex, TextureFormat dstFormat, Action<AsyncGPUReadbackRequest> callback = null)
        {
            var request = new AsyncGPUReadbackRequest(null, 0, 0);
            if (src != null && mipIndex >= 0)
            {
                int w = Math.Max(1, src.width >> mipIndex), h = Math.Max(1, src.height >> mipIndex);
                var mip = new Texture2D(w, h, dstFormat, false);
                var from = src.Pixels;
                var to = mip.Pixels;
                for (int y = 0; y < h; y++)
                {
                    for (int x = 0; x < w; x++)
                    {
                        to[y * w + x] = from[Math.Min(src.height - 1, y << mipIndex) * src.width + Math.Min(src.width - 1, x << mipIndex)];
                    }
                }
                request = new AsyncGPUReadbackRequest(mip.GetRawTextureData(), w, h);
            }
            if (callback != null)
            {
                Player.Post(() => callback(request));
            }
            return request;
        }
    }
}

namespace Unity.Collections
{
    public enum Allocator
    {
        Invalid = 0,
        None = 1,
        Temp = 2,
        TempJob = 3,
        Persistent = 4,
    }

    /// <summary>Stand-in for the engine's native buffer: a managed array.</summary>
    public struct NativeArray<T> : IDisposable where T : struct
    {
        private T[] m_Items;

        public NativeArray(T[] array, Allocator allocator)
        {
            m_Items = (T[])array.Clone();
        }

        public int Length => m_Items?.Length ?? 0;
        public bool IsCreated => m_Items != null;

        public T this[int index]
        {
            get => m_Items[index];
            set => m_Items[index] = value;
        }

        public void CopyTo(T[] array) => Array.Copy(m_Items, array, Length);

        public T[] ToArray() => (T[])m_Items.Clone();

        public void Dispose() => m_Items = null;
    }
}
