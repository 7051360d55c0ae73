// Stand-in for the Unity engine: cameras, canvases, lights, sound, renderers, text and textures.
// Art and sound are blank placeholders with a name.
using System;
using System.Buffers.Binary;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public RenderTexture targetTexture;

        // Fills the target texture plainly, with one grey.
        public void Render() => Array.Fill(targetTexture.pixels, new Color(0.5f, 0.5f, 0.5f, 1));
    }

    public class Canvas : Behaviour { }

    public class Light : Behaviour
    {
        public float intensity, range;
    }

    public class AudioClip : Object
    {
        public float length;
        public AudioClip(string name, float length) { this.name = name; this.length = length; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop, playOnAwake;
        float playedAt = -1;

        // From Play until the clip's length has passed, unless it loops.
        public bool isPlaying => playedAt >= 0 && (loop || Time.time - playedAt < clip.length);
        public void Play() => playedAt = Time.time;
        /// <summary>
        /// Unity plays the clip at that point through a temporary source; this stub only logs a
        /// line and plays nothing.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) => Debug.Log("Sound " + clip.name + " at " + position);
    }

    public class Sprite : Object { }

    public class Texture : Object { }

    public class Material : Object
    {
        public Texture mainTexture;
        public Color color = Color.white;
        // Only the main texture is kept.
        public void SetTexture(string property, Texture value) => mainTexture = value;
        public void SetColor(string property, Color value) => color = value;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material[] materials = new Material[0];
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
    }

    public enum TextureFormat { RGB24 }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;
        internal readonly int width;
        internal readonly Color[] pixels;
        /// <summary>
        /// Unity makes a depth buffer of the given bits; this stub ignores depth and keeps only the
        /// colour pixels.
        /// </summary>
        public RenderTexture(int width, int height, int depth) { this.width = width; pixels = new Color[width * height]; }
    }

    /// <summary>Rows run bottom up, as in the engine.</summary>
    public class Texture2D : Texture
    {
        public readonly int width, height;
        readonly Color[] pixels;

        /// <summary>
        /// The format and mipChain are ignored here; pixels are always kept as Color values.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        static void CopyBlock(Color[] from, int fromWidth, int x, int y, Color[] to, int toWidth, int toX, int toY, int width, int height)
        {
            for (int j = 0; j < height; j++)
            {
                Array.Copy(from, (y + j) * fromWidth + x, to, (toY + j) * toWidth + toX, width);
            }
        }

        public void ReadPixels(Rect source, int destX, int destY) =>
            CopyBlock(RenderTexture.active.pixels, RenderTexture.active.width, (int)source.x, (int)source.y, pixels, width, destX, destY, (int)source.width, (int)source.height);

        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            var block = new Color[blockWidth * blockHeight];
            CopyBlock(pixels, width, x, y, block, blockWidth, 0, 0, blockWidth, blockHeight);
            return block;
        }

        public void SetPixels(Color[] colors) => colors.CopyTo(pixels, 0);

        /// <summary>
        /// Unity's Apply uploads pixel changes to the GPU; here it does nothing, since reads come
        /// straight from the pixel array.
        /// </summary>
        public void Apply() { }

        public byte[] EncodeToPNG()
        {
            var rows = new MemoryStream();
            for (int y = height - 1; y >= 0; y--)
            {
                rows.WriteByte(0);
                for (int x = 0; x < width; x++)
                {
                    Color c = pixels[y * width + x];
                    rows.Write(new[] { Byte(c.r), Byte(c.g), Byte(c.b) });
                }
            }
            var packed = new MemoryStream();
            using (var z = new ZLibStream(packed, CompressionLevel.Optimal, true)) rows.WriteTo(z);
            var header = new byte[13];
            BinaryPrimitives.WriteInt32BigEndian(header, width);
            BinaryPrimitives.WriteInt32BigEndian(header.AsSpan(4), height);
            header[8] = 8;
            header[9] = 2;
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            Chunk(png, "IHDR", header);
            Chunk(png, "IDAT", packed.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static byte Byte(float f) => (byte)Math.Round(Math.Clamp(f, 0, 1) * 255);

        static void Chunk(Stream png, string type, byte[] data)
        {
            var chunk = new byte[data.Length + 12];
            BinaryPrimitives.WriteInt32BigEndian(chunk, data.Length);
            Encoding.ASCII.GetBytes(type, 0, 4, chunk, 4);
            data.CopyTo(chunk, 8);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < chunk.Length - 4; i++)
            {
                crc ^= chunk[i];
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            BinaryPrimitives.WriteUInt32BigEndian(chunk.AsSpan(chunk.Length - 4), ~crc);
            png.Write(chunk);
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class Image : Component
    {
        public Color color = Color.white;
    }
}
