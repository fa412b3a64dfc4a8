// Stand-in for the game engine (UnityEngine): camera projection, materials, renderers, textures (real PNG),
// sprites, colliders, audio, animators and the video player. Nothing is drawn: there is no renderer.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        [SerializeField] float m_FieldOfView = 60;
        [SerializeField] bool m_Orthographic;
        [SerializeField] float m_OrthographicSize = 5;
        [SerializeField] Color m_BackgroundColor = new Color(0.19f, 0.3f, 0.47f, 0);

        public float fieldOfView { get { return m_FieldOfView; } set { m_FieldOfView = value; } }
        public bool orthographic { get { return m_Orthographic; } set { m_Orthographic = value; } }
        public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
        public Color backgroundColor { get { return m_BackgroundColor; } set { m_BackgroundColor = value; } }

        /// <summary>The enabled camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.objects)
                    if (go.tag == "MainCamera" && !go.destroyed)
                    {
                        Camera c = go.GetComponent<Camera>();
                        if (c != null && c.live) return c;
                    }
                return null;
            }
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float aspect = (float)Screen.width / Screen.height;
            if (m_Orthographic)
                return new Vector3(0.5f + p.x / (2 * m_OrthographicSize * aspect), 0.5f + p.y / (2 * m_OrthographicSize), p.z);
            float h = (float)Math.Tan(m_FieldOfView * Math.PI / 360);
            return new Vector3(0.5f + p.x / (p.z * h * aspect) / 2, 0.5f + p.y / (p.z * h) / 2, p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }
    }

    /// <summary>A property bag: textures, colours, floats, vectors, texture offsets and scales.</summary>
    public class Material : Object
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public Material() { }
        public Material(Material source)
        {
            name = source.name;
            values = new Dictionary<string, object>(source.values);
        }

        T Get<T>(string key, T fallback) { object v; return values.TryGetValue(key, out v) ? (T)v : fallback; }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public void SetColor(string name, Color value) { values[name] = value; }
        public Color GetColor(string name) { return Get(name, Color.white); }
        public void SetFloat(string name, float value) { values[name] = value; }
        public void SetVector(string name, Vector4 value) { values[name] = value; }
        public Vector4 GetVector(string name) { return Get(name, new Vector4()); }
        public void SetTexture(string name, Texture value) { values[name] = value; }
        public Texture GetTexture(string name) { return Get<Texture>(name, null); }
        public void SetTextureOffset(string name, Vector2 value) { values[name + "_ST.offset"] = value; }
        public Vector2 GetTextureOffset(string name) { return Get(name + "_ST.offset", Vector2.zero); }
        public void SetTextureScale(string name, Vector2 value) { values[name + "_ST.scale"] = value; }
        /// <summary>
        /// This is true only for names already set on this material, whereas Unity answers from the
        /// properties the material's shader declares.
        /// </summary>
        public bool HasProperty(string name) { return values.ContainsKey(name); }
    }

    public class Renderer : Component
    {
        [SerializeField] Material m_Material;
        bool instanced;

        public Material sharedMaterial { get { return m_Material; } set { m_Material = value; instanced = false; } }

        /// <summary>The renderer's own copy, made on first use.</summary>
        public Material material
        {
            get
            {
                if (!instanced && m_Material != null) { m_Material = new Material(m_Material) { name = m_Material.name + " (Instance)" }; instanced = true; }
                return m_Material;
            }
            set { m_Material = value; instanced = true; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class Collider : Component { }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    /// <summary>Pixels in memory; EncodeToPNG writes a real PNG and LoadImage reads one.</summary>
    public class Texture2D : Texture
    {
        Color[] pixels;
        int w, h;

        public Texture2D(int width, int height) { Resize(width, height); }
        public override int width { get { return w; } }
        public override int height { get { return h; } }
        void Resize(int width, int height) { w = width; h = height; pixels = new Color[w * h]; }
        /// <summary>
        /// The array is indexed directly, so an x beyond the width reads from a neighbouring row
        /// and a y out of range throws, while Unity clamps or repeats out-of-range coordinates
        /// according to the texture's wrap mode.
        /// </summary>
        public Color GetPixel(int x, int y) { return pixels[y * w + x]; }

        /// <summary>The screen holds only the main camera's background, there being no renderer.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            Camera cam = Camera.main;
            Color bg = cam != null ? cam.backgroundColor : Color.black;
            bg.a = 1;
            // Only the width and height of source are used, not its x and y, and writes are
            // clipped to the texture, whereas Unity copies the given region of the active render
            // target.
            for (int y = destY; y < Math.Min(h, destY + (int)source.height); y++)
                for (int x = destX; x < Math.Min(w, destX + (int)source.width); x++) pixels[y * w + x] = bg;
        }

        /// <summary>
        /// This does nothing, as the pixels live only in memory here, while Unity uploads changed
        /// pixels to the graphics card.
        /// </summary>
        public void Apply() { }

        public byte[] EncodeToPNG()
        {
            var raw = new MemoryStream();
            for (int y = h - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < w; x++)
                {
                    Color c = pixels[y * w + x];
                    foreach (float f in new[] { c.r, c.g, c.b, c.a }) raw.WriteByte((byte)Math.Round(Mathf.Clamp(f, 0, 1) * 255));
                }
            }
            var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Fastest, true)) raw.WriteTo(zs);
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var ihdr = new MemoryStream();
            ihdr.Write(BigEndian(w)); ihdr.Write(BigEndian(h)); ihdr.Write(new byte[] { 8, 6, 0, 0, 0 });
            Chunk(png, "IHDR", ihdr.ToArray());
            Chunk(png, "IDAT", z.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        /// <summary>Reads an 8-bit RGB or RGBA PNG and takes its size.</summary>
        public bool LoadImage(byte[] data)
        {
            // Data without the PNG signature gives false here, where Unity also decodes JPG.
            if (data.Length < 8 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
            int pos = 8, iw = 0, ih = 0, type = 6;
            var idat = new MemoryStream();
            while (pos + 8 <= data.Length)
            {
                int len = (data[pos] << 24) | (data[pos + 1] << 16) | (data[pos + 2] << 8) | data[pos + 3];
                string kind = System.Text.Encoding.ASCII.GetString(data, pos + 4, 4);
                if (kind == "IHDR")
                {
                    iw = (data[pos + 8] << 24) | (data[pos + 9] << 16) | (data[pos + 10] << 8) | data[pos + 11];
                    ih = (data[pos + 12] << 24) | (data[pos + 13] << 16) | (data[pos + 14] << 8) | data[pos + 15];
                    type = data[pos + 17];
                }
                if (kind == "IDAT") idat.Write(data, pos + 8, len);
                pos += len + 12;
            }
            int bpp = type == 6 ? 4 : 3, stride = iw * bpp;
            var raw = new MemoryStream();
            idat.Position = 0;
            using (var zs = new ZLibStream(idat, CompressionMode.Decompress)) zs.CopyTo(raw);
            byte[] r = raw.ToArray();
            byte[] prev = new byte[stride], line = new byte[stride];
            Resize(iw, ih);
            for (int y = 0; y < ih; y++)
            {
                int filter = r[y * (stride + 1)];
                for (int i = 0; i < stride; i++)
                {
                    int a = i >= bpp ? line[i - bpp] : 0, b = prev[i], c = i >= bpp ? prev[i - bpp] : 0, x = r[y * (stride + 1) + 1 + i];
                    int p = a + b - c, pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c);
                    int pred = filter == 1 ? a : filter == 2 ? b : filter == 3 ? (a + b) / 2 : filter == 4 ? (pa <= pb && pa <= pc ? a : pb <= pc ? b : c) : 0;
                    line[i] = (byte)(x + pred);
                }
                for (int px = 0; px < iw; px++)
                    pixels[(ih - 1 - y) * iw + px] = new Color(line[px * bpp] / 255f, line[px * bpp + 1] / 255f, line[px * bpp + 2] / 255f, bpp == 4 ? line[px * bpp + 3] / 255f : 1);
                byte[] t = prev; prev = line; line = t;
            }
            return true;
        }

        static byte[] BigEndian(int v) { return new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }; }

        static void Chunk(Stream s, string kind, byte[] body)
        {
            byte[] head = System.Text.Encoding.ASCII.GetBytes(kind);
            s.Write(BigEndian(body.Length));
            s.Write(head);
            s.Write(body);
            uint crc = 0xFFFFFFFF;
            foreach (byte b in head.Concat(body))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            s.Write(BigEndian((int)~crc));
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // Rect and pivot are ignored, so the sprite keeps the whole texture, whereas a Unity
            // sprite covers only rect and places its pivot there.
            return new Sprite { texture = texture, name = texture.name };
        }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        bool playing, paused;
        [SerializeField] AudioClip m_Clip;
        [SerializeField] bool m_Mute;
        public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
        public bool mute { get { return m_Mute; } set { m_Mute = value; } }
        /// <summary>
        /// This stays true after Play until Stop or Pause, however long the clip is, unlike Unity,
        /// where it turns false once a clip that does not loop has finished.
        /// </summary>
        public bool isPlaying { get { return playing && !paused; } }
        public void Play() { playing = true; paused = false; }
        public void Stop() { playing = false; paused = false; }
        public void Pause() { paused = true; }
        public void UnPause() { paused = false; }
    }

    public struct AnimatorStateInfo
    {
        public float normalizedTime { get; internal set; }
    }

    /// <summary>Plays one state of one second from the moment it is enabled.</summary>
    public class Animator : Behaviour
    {
        float since;
        internal override void OnActivate() { since = Time.time; }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { normalizedTime = Time.time - since }; }
    }
}

namespace UnityEngine.Video
{
    public class VideoClip : Object
    {
        /// <summary>
        /// The length defaults to three seconds and can be set, while Unity's length is read-only
        /// and comes from the imported video.
        /// </summary>
        public double length { get; set; } = 3;
    }

    /// <summary>Prepares once enabled, then plays its clip's length in real time and reaches its loop point.</summary>
    public class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);
        public event EventHandler prepareCompleted;
        public event EventHandler loopPointReached;
        [SerializeField] VideoClip m_Clip;
        bool prepared, playing;
        float playedAt;

        public VideoPlayer() { Engine.tickers.Add(this); }
        public VideoClip clip { get { return m_Clip; } set { m_Clip = value; } }
        public bool isPlaying { get { return playing; } }
        internal override void OnActivate() { prepared = false; }
        public void Play() { playing = true; playedAt = Time.realtimeSinceStartup; }
        public void Stop() { playing = false; }

        internal override void OnTick()
        {
            if (!prepared)
            {
                prepared = true;
                if (prepareCompleted != null) prepareCompleted(this);
            }
            else if (playing && Time.realtimeSinceStartup - playedAt >= (m_Clip != null ? m_Clip.length : 0) - 1e-4)
            {
                playing = false;
                if (loopPointReached != null) loopPointReached(this);
            }
        }
    }
}
