// Stand-in for the native half of Divided (Direct3D device, textures and fonts,
// the display, DirectInput mouse and keyboard, DirectSound, the video player):
// plain structs that the managed code points at, and the bitmap font of the credits.
// Nothing is drawn or played: Module records what a frame draws and prints it.
using System.Globalization;

struct IDirect3DDevice9 { }

unsafe struct Texture
{
    public sbyte*   c_lpcName;
    public int      c_iOffset;
}

struct FullScreenImage { }

struct D3Dmat { }

struct DisplayScreen
{
    public float    c_fRotation;
    public int      c_iType;
}

struct MouseManager
{
    public int      c_iX;
    public int      c_iY;
    public bool     c_bLeft;
    public bool     c_bRight;
}

struct KeyManager
{
    public int      c_iKey;
}

struct VideoPlayer { }

unsafe struct SoundUnmanaged
{
    public ushort*  c_lpcFile;
    public bool     c_bStopped;
}

struct CD3DFont { }

// Stand-in for the bitmap font of the credits: every character is 10 pixels wide.
class BitmapFont
{
    public unsafe int Width(sbyte* lpcText)
    {
        return new string(lpcText).Length * 10;
    }

    public unsafe void Draw(sbyte* lpcText, float fX, float fY, float fColour)
    {
        Module.Drawn(string.Format(CultureInfo.InvariantCulture, "\"{0}\" at {1},{2}{3}", new string(lpcText), (int)fX, (int)fY,
                                   fColour == 1.0f ? "" : string.Format(CultureInfo.InvariantCulture, " colour {0:0.00}", fColour)));
    }
}
