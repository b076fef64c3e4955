/// <summary>
/// Holds one credits line: a pointer to its characters, its pixel width as measured by the font
/// when added, and a type flag where non-zero selects the tinted colour.
/// </summary>
class CreditsLine
{
  private unsafe sbyte*     c_lpcLine;
  private int               c_iWidth;
  private int               c_iType;

  public unsafe CreditsLine(sbyte* lpcLine, int iWidth, int iType)
  {
    c_lpcLine = lpcLine;
    c_iWidth  = iWidth;
    c_iType = iType;
  }

  public unsafe sbyte*  line           { get { return c_lpcLine; } }
  public int            width          { get { return c_iWidth; } }

  public int            type           { get { return c_iType; } }
}
