// Stand-in for the Unity engine's UnityEngine.Texture2D, not the engine: a pixel array (art is blank). LoadImage
// checks for PNG or JPEG bytes and takes the size from a PNG header; nothing is decoded.
namespace UnityEngine
{
    public partial class Texture2D : Texture
    {
        int m_Width;
        int m_Height;
        Color32[] m_Pixels;

        public Texture2D(int width, int height)
        {
            name = "";
            Resize(width, height);
        }

        public override int width => m_Width;

        public int height => m_Height;

        void Resize(int width, int height)
        {
            m_Width = width;
            m_Height = height;
            m_Pixels = new Color32[width * height];
        }

        public Color32[] GetPixels32() => (Color32[])m_Pixels.Clone();

        public void SetPixels32(Color32[] colors)
        {
            if (colors == null || colors.Length != m_Pixels.Length)
                throw new UnityException("SetPixels32 called with invalid number of pixels in the array");
            m_Pixels = (Color32[])colors.Clone();
        }

        // True for PNG or JPEG data; a PNG sets the size from its header, and the pixels are blank.
        public bool LoadImage(byte[] data)
        {
            if (data == null) return false;
            bool png = data.Length >= 24 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G';
            bool jpeg = data.Length >= 3 && data[0] == 0xFF && data[1] == 0xD8 && data[2] == 0xFF;
            if (!png && !jpeg) return false;
            if (png) Resize(BigEndian(data, 16), BigEndian(data, 20));
            return true;
        }

        static int BigEndian(byte[] b, int at) => (b[at] << 24) | (b[at + 1] << 16) | (b[at + 2] << 8) | b[at + 3];

        internal override Object ShallowClone()
        {
            var copy = (Texture2D)base.ShallowClone();
            copy.m_Pixels = (Color32[])m_Pixels.Clone();
            return copy;
        }
    }
}
