/*
 * Scrolls a list of text lines upward through a rectangular window at a set number of pixels per
 * second. Lines are queued with AddLine, Reset fixes the start time, and each Render call
 * recomputes every position from the elapsed time rather than accumulating, so frame rate does not
 * change scroll speed. Speed defaults to zero, which keeps the text below the window.
 */
using System.Runtime.InteropServices;

partial class CreditsManager
{
  private uint                       c_dStartingTime;

  private float                      c_fSpeed;    // This is the amount of pixels the credits will

                                                  // roll up each second.
  private float                      c_fColourMult;
  private float                      c_fXoffset1;     
  private float                      c_fYoffset1;

  private float                      c_fXoffset2;     
  private float                      c_fYoffset2;

  private int                        c_iTextHeight;

  private BitmapFont                 c_pFont;

  private System.Collections.ArrayList c_pLines;

  [DllImport("winmm.dll")]
  private static extern uint timeGetTime();

  public CreditsManager(BitmapFont pFont, int iTextHeight, float fColourMult, float fX1, float fY1, float fX2, float fY2)
  {
    c_pFont       = pFont;
    c_iTextHeight = iTextHeight;
    c_fColourMult = fColourMult;
    c_fXoffset1   = fX1;
    c_fYoffset1   = fY1;
    c_fXoffset2   = fX2;
    c_fYoffset2   = fY2;
    c_pLines      = new System.Collections.ArrayList();
  }

  public unsafe void AddLine(sbyte* lpcLine)
  {
    AddLine(lpcLine, 0);
  }

  public unsafe void AddLine(sbyte* lpcLine, int iType)
  {
    c_pLines.Add(new CreditsLine(lpcLine, c_pFont.Width(lpcLine), iType));
  }

  // Draws the lines inside the area; false once the last one has left its top.
  public unsafe bool Render()
  {
    CreditsLine pLine;
    // The first line starts at the bottom edge and rises with time; e.g. speed 40 after 2500 ms
    // gives fY = fY2 - 100.
    float fY = c_fYoffset2 - c_fSpeed * (timeGetTime() - c_dStartingTime) / 1000.0f;

    for(int i = 0; i < c_pLines.Count; i++, fY += c_iTextHeight)
    {
      pLine = (CreditsLine)c_pLines[i];
      // Only lines lying wholly inside the window are drawn, so rows appear and vanish whole; x
      // centres the line between the two x offsets, and a non-zero type uses c_fColourMult.
      if(fY >= c_fYoffset1 && fY + c_iTextHeight <= c_fYoffset2)
        c_pFont.Draw(pLine.line, (c_fXoffset1 + c_fXoffset2 - pLine.width) / 2, fY, (pLine.type != 0) ? c_fColourMult : 1.0f);
    }
    // fY now sits one row below the last line, so this stays true until that line's bottom passes
    // the top edge.
    return fY > c_fYoffset1;
  }

  public void Reset()
  {
    c_dStartingTime = timeGetTime();    
  }

  public float Speed { set { c_fSpeed = value; } }
}
