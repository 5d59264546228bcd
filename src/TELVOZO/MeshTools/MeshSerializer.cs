using System.IO;
using UnityEngine;

namespace TELVOZO.MeshTools
{
    /// <summary>
    /// A mesh to bytes and back, for the twin file's mesh section: name, vertices, normals, first
    /// UVs and each submesh's triangles, little-endian.
    /// </summary>
    public static class MeshSerializer
    {
        public static byte[] SerializeMesh(Mesh mesh)
        {
            using MemoryStream stream = new MemoryStream();
            using (BinaryWriter writer = new BinaryWriter(stream))
            {
                writer.Write(mesh.name ?? "");
                WriteVectors(writer, mesh.vertices);
                WriteVectors(writer, mesh.normals);
                Vector2[] uv = mesh.uv ?? new Vector2[0];
                writer.Write(uv.Length);
                foreach (Vector2 v in uv)
                {
                    writer.Write(v.x);
                    writer.Write(v.y);
                }
                writer.Write(mesh.subMeshCount);
                for (int i = 0; i < mesh.subMeshCount; i++)
                {
                    int[] triangles = mesh.GetTriangles(i);
                    writer.Write(triangles.Length);
                    foreach (int index in triangles)
                    {
                        writer.Write(index);
                    }
                }
            }
            return stream.ToArray();
        }

        public static Mesh DeserializeMesh(byte[] bytes)
        {
            using BinaryReader reader = new BinaryReader(new MemoryStream(bytes));
            Mesh mesh = new Mesh { name = reader.ReadString() };
            mesh.vertices = ReadVectors(reader);
            Vector3[] normals = ReadVectors(reader);
            if (normals.Length > 0)
            {
                mesh.normals = normals;
            }
            Vector2[] uv = new Vector2[reader.ReadInt32()];
            for (int i = 0; i < uv.Length; i++)
            {
                uv[i] = new Vector2(reader.ReadSingle(), reader.ReadSingle());
            }
            if (uv.Length > 0)
            {
                mesh.uv = uv;
            }
            mesh.subMeshCount = reader.ReadInt32();
            for (int i = 0; i < mesh.subMeshCount; i++)
            {
                int[] triangles = new int[reader.ReadInt32()];
                for (int t = 0; t < triangles.Length; t++)
                {
                    triangles[t] = reader.ReadInt32();
                }
                mesh.SetTriangles(triangles, i);
            }
            mesh.RecalculateBounds();
            return mesh;
        }

        private static void WriteVectors(BinaryWriter writer, Vector3[] vectors)
        {
            vectors ??= new Vector3[0];
            writer.Write(vectors.Length);
            foreach (Vector3 v in vectors)
            {
                writer.Write(v.x);
                writer.Write(v.y);
                writer.Write(v.z);
            }
        }

        private static Vector3[] ReadVectors(BinaryReader reader)
        {
            Vector3[] vectors = new Vector3[reader.ReadInt32()];
            for (int i = 0; i < vectors.Length; i++)
            {
                vectors[i] = new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
            }
            return vectors;
        }
    }
}
