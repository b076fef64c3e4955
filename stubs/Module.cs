// Stand-in for the native half's global functions (the C++/CLI <Module>): the display,
// textures, mouse and keyboard, sounds, the clock and the C runtime. It draws nothing:
// each frame it prints one line "frame N: ..." with what the frame drew, and a sound
// that starts from a file prints "sound FILE". Input comes one frame a line (see Input).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Threading;

static unsafe class Module
{
    public static IDirect3DDevice9*     g_pDevice;

    private static List<string>         c_pDrawn = new List<string>();
    private static string               c_sBuilding = "";
    private static string               c_sShown = "";
    private static int                  c_iFrame;
    private static Random               c_pRandom = new Random(1);

    public static T* New<T>() where T : unmanaged
    {
        return (T*)NativeMemory.AllocZeroed((nuint)sizeof(T));
    }

    internal static void Drawn(string sWhat)
    {
        c_pDrawn.Add(sWhat);
    }

    private static string Name(Texture* pTexture)
    {
        return new string(pTexture->c_lpcName);
    }

    // Ends a frame: prints what it drew and waits as a display's vertical sync does.
    public static void EndFrame()
    {
        Console.WriteLine("frame " + (++c_iFrame) + ": " + string.Join("; ", c_pDrawn));
        c_pDrawn.Clear();
        Thread.Sleep(16);
    }

    // The display

    public static DisplayScreen* CreateDisplay(IDirect3DDevice9* pDevice, int iPanoQualX, int iPanoQualY, int iTransSpeed, Texture* pBlack)
    {
        return New<DisplayScreen>();
    }

    public static float GetRotation(DisplayScreen* pDisplay)                    { return pDisplay->c_fRotation; }
    public static void Rotate(DisplayScreen* pDisplay, float fTurn)             { SetRotation(pDisplay, pDisplay->c_fRotation + fTurn); }
    public static void SetBackRotation(DisplayScreen* pDisplay, float fBack)    { SetRotation(pDisplay, fBack); }
    public static void SetScreenType(DisplayScreen* pDisplay, int iType)        { pDisplay->c_iType = iType; }
    public static void StartTransition(DisplayScreen* pDisplay, int iSpeed)     { c_sShown = c_sBuilding; }

    public static void SetRotation(DisplayScreen* pDisplay, float fRotation)
    {
        float fFull = 2 * MathF.PI;
        pDisplay->c_fRotation = fRotation - fFull * (float)Math.Floor(fRotation / fFull);
    }

    public static void SetScreenImage(DisplayScreen* pDisplay, sbyte* lpsImage, int iW, int iH, int iOffset)
    {
        c_sBuilding = "screen " + new string(lpsImage);
    }

    public static void AddScreenOverlay(DisplayScreen* pDisplay, sbyte* lpsImage, int iOffset, int iX, int iY, int iW, int iH, int iSourceX)
    {
        c_sBuilding += " + " + new string(lpsImage) + " frame " + iSourceX / iW + " at " + iX + "," + iY;
    }

    public static void RenderDisplay(DisplayScreen* pDisplay)
    {
        Drawn(c_sShown + (pDisplay->c_iType == 1 ? " rot " + pDisplay->c_fRotation.ToString("0.00", CultureInfo.InvariantCulture) : ""));
    }

    // Textures and text

    public static Texture* LoadTexture(IDirect3DDevice9* pDevice, sbyte* lpcFile, sbyte* lpcAlpha, int iOffset)
    {
        Texture* pTexture = New<Texture>();
        pTexture->c_lpcName = lpcFile;
        pTexture->c_iOffset = iOffset;
        return pTexture;
    }

    public static void DeleteTexture(Texture* pTexture, uint uFlags)
    {
        NativeMemory.Free(pTexture);
    }

    public static void DrawImage(FullScreenImage* pImage, Texture* pTexture, int iX, int iY, float fAlpha)
    {
        Drawn(string.Format(CultureInfo.InvariantCulture, "{0} at {1},{2} alpha {3:0.00}", Name(pTexture), iX, iY, fAlpha));
    }

    public static void DrawText(CD3DFont* pFont, int iX, int iY, sbyte* lpcText)
    {
        Drawn("\"" + new string(lpcText) + "\" at " + iX + "," + iY);
    }

    // Mouse and keyboard: each input line is one frame. "X Y" puts the mouse at X,Y,
    // "X Y left" or "X Y right" also clicks, "key C" types C ("key back", "key enter").
    public static void Input(MouseManager* pMouse, KeyManager* pKeys, string sLine)
    {
        string[] pWords = sLine.Split(' ', StringSplitOptions.RemoveEmptyEntries);

        pMouse->c_bLeft = false;
        pMouse->c_bRight = false;
        pKeys->c_iKey = 0;
        if (sLine.StartsWith("key "))
        {
            string sKey = sLine.Substring(4);
            pKeys->c_iKey = sKey == "back" ? 8 : (sKey == "enter" ? 13 : sKey[0]);
        }
        else if (pWords.Length >= 2)
        {
            pMouse->c_iX = int.Parse(pWords[0]);
            pMouse->c_iY = int.Parse(pWords[1]);
            pMouse->c_bLeft = pWords.Length > 2 && pWords[2] == "left";
            pMouse->c_bRight = pWords.Length > 2 && pWords[2] == "right";
        }
    }

    public static int GetMouseX(MouseManager* pMouse) { return pMouse->c_iX; }
    public static int GetMouseY(MouseManager* pMouse) { return pMouse->c_iY; }

    public static bool LeftClicked(MouseManager* pMouse)
    {
        bool bClicked = pMouse->c_bLeft;
        pMouse->c_bLeft = false;
        return bClicked;
    }

    public static bool RightClicked(MouseManager* pMouse)
    {
        bool bClicked = pMouse->c_bRight;
        pMouse->c_bRight = false;
        return bClicked;
    }

    public static int ReadKey(KeyManager* pKeys)
    {
        int iKey = pKeys->c_iKey;
        pKeys->c_iKey = 0;
        return iKey;
    }

    // Sounds: nothing is played, so a started sound has finished at once.

    public static SoundUnmanaged* OpenSound(ushort* lpcFile)
    {
        SoundUnmanaged* pSound = New<SoundUnmanaged>();
        pSound->c_lpcFile = lpcFile;
        pSound->c_bStopped = true;
        return pSound;
    }

    public static void PlaySound(SoundUnmanaged* pSound)
    {
        Console.WriteLine("sound " + new string((char*)pSound->c_lpcFile));
        pSound->c_bStopped = false;
    }

    public static void ResumeSound(SoundUnmanaged* pSound)  { pSound->c_bStopped = false; }
    public static void StopSound(SoundUnmanaged* pSound)    { pSound->c_bStopped = true; }
    public static bool SoundDone(SoundUnmanaged* pSound)    { return !pSound->c_bStopped; }
    public static void DeleteSound(SoundUnmanaged* pSound)  { NativeMemory.Free(pSound); }

    // The clock and the C runtime

    [DllImport("winmm.dll")]
    public static extern uint timeGetTime();

    /// <summary>
    /// The fixed seed gives the same numbers every run, in 0 to 32767 like the Windows C runtime's
    /// rand, though not the same sequence.
    /// </summary>
    public static int rand()                        { return c_pRandom.Next(32768); }
    public static double pow(double x, double y)    { return Math.Pow(x, y); }
    public static double sqrt(double x)             { return Math.Sqrt(x); }
}
