using System.Runtime.InteropServices;

partial class CreditsManager
{
  private uint                       c_dStartingTime;

  private float                      c_fSpeed;    // This is the amount of pixels the credits will

                                                  // roll up each second.
  private float                      c_fColourMult;
  private float                      c_iXoffset1;     
  private float                      c_iYoffset1;

  private float                      c_iXoffset2;     
  private float                      c_iYoffset2;

  private int                        c_iTextHeight;

  private BitmapFont                 c_pFont;

  private System.Collections.ArrayList c_pLines;

  [DllImport("winmm.dll")]
  private static extern uint timeGetTime();

  public unsafe void AddLine(sbyte* lpcLine)
  {
    AddLine(lpcLine, 0);
  }

  public void Reset()
  {
    c_dStartingTime = timeGetTime();    
  }

  public float Speed { set { c_fSpeed = value; } }
}
