// Stand-in for the Unity engine's camera, renderer, animation and audio parts (UnityEngine). Nothing is drawn
// or heard: the camera projects points, the renderers and animations keep their state, sounds print their names.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60;

        public static Camera main
        {
            get
            {
                foreach (var go in Player.objects)
                    if (go && go.tag == "MainCamera" && go.GetComponent<Camera>() is Camera c && c.enabled) return c;
                return null;
            }
        }

        float HalfHeight { get { return (float)Math.Tan(fieldOfView * Math.PI / 360); } }
        float Aspect { get { return (float)Screen.width / Screen.height; } }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float h = HalfHeight * p.z, w = h * Aspect;
            return new Vector3((p.x / w + 1) / 2 * Screen.width, (p.y / h + 1) / 2 * Screen.height, p.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            float nx = position.x / Screen.width * 2 - 1, ny = position.y / Screen.height * 2 - 1;
            var local = new Vector3(nx * HalfHeight * Aspect, ny * HalfHeight, 1);
            return new Ray(transform.position, transform.rotation * local);
        }
    }

    public class Animation : Behaviour
    {
        string playing;
        /// <summary>
        /// Only the name is recorded, so IsPlaying stays true until Stop or another Play. In Unity,
        /// IsPlaying turns false when a clip that does not loop ends.
        /// </summary>
        public void Play(string animation) { playing = animation; }
        public void Stop() { playing = null; }
        public bool IsPlaying(string name) { return playing == name; }
    }

    public class Material : Object
    {
        public Vector2 mainTextureOffset;
    }

    public class Renderer : Component
    {
        public Material[] materials = { new Material(), new Material() };

        internal override void Copied()
        {
            materials = Array.ConvertAll(materials, m => (Material)m.CopyFields());
        }
    }

    public class SkinnedMeshRenderer : Renderer { }

    public class MeshRenderer : Renderer { }

    public class Texture : Object
    {
        public Texture(string name) { this.name = name; }
    }

    public enum TextureFormat { RGB24 }

    public class Texture2D : Texture
    {
        readonly int width, height;

        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : base("Texture2D")
        {
            this.width = width;
            this.height = height;
        }

        // Nothing is rendered: the pixels read stay blank.
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }

        public byte[] EncodeToPNG()
        {
            var raw = new MemoryStream();
            using (var z = new ZLibStream(raw, CompressionLevel.Fastest, true))
            {
                var row = new byte[1 + width * 3];
                for (int y = 0; y < height; y++) z.Write(row, 0, row.Length);
            }
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var header = new byte[13];
            Put(header, 0, (uint)width);
            Put(header, 4, (uint)height);
            header[8] = 8;
            header[9] = 2;
            Chunk(png, "IHDR", header);
            Chunk(png, "IDAT", raw.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void Put(byte[] b, int at, uint v)
        {
            b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v;
        }

        static void Chunk(Stream s, string type, byte[] data)
        {
            var b = new byte[12 + data.Length];
            Put(b, 0, (uint)data.Length);
            for (int i = 0; i < 4; i++) b[4 + i] = (byte)type[i];
            data.CopyTo(b, 8);
            uint crc = 0xffffffff;
            for (int i = 4; i < 8 + data.Length; i++)
            {
                crc ^= b[i];
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xedb88320 ^ (crc >> 1) : crc >> 1;
            }
            Put(b, 8 + data.Length, ~crc);
            s.Write(b, 0, b.Length);
        }
    }

    public class TextMesh : Component
    {
        public string text;
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip) { Player.Print("sound: " + clip.name); }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { Player.Print("sound: " + clip.name); }
    }

    // Editor only: draws nothing in a player.
    public static class Gizmos
    {
        public static Color color;
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }
}
