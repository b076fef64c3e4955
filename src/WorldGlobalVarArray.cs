/*
 * Lays a width-by-height grid of WorldGlobalVar cells over a consecutive run of variable numbers.
 * Cell (x, y) maps to number x + y*width + start, the formula used by the constructor, Click,
 * AllChecked and Total. A click cycles a cell's value through 0..NumberMax and can also step its
 * four neighbours, with optional wrap-around at the edges. AllChecked and Total read the grid
 * back, as an all-nonzero test and as one combined integer.
 */
using System.Runtime.InteropServices;
using System.Collections;

namespace Divided
{
    class WorldGlobalVarArray
    {
        private int                 c_iNumber;
        private int                 c_iStart;
        private int                 c_iWidth;
        private int                 c_iHeight;
        private int                 c_iNumberMax;
        private bool                c_bChangeAjenct;
        private bool                c_bLoopH;
        private bool                c_bLoopV;
        
        private ArrayList           c_pVars;

        /// <summary>
        /// Finds a cell by its variable number with a linear scan over this grid's own list.
        /// </summary>
        private WorldGlobalVar getVar(int iNumber)
        {
            WorldGlobalVar pVar = null;

            for (int i = 0; i < c_pVars.Count; ++i)
            {
                pVar = (WorldGlobalVar) c_pVars[i];
                if (pVar.Number == iNumber)
                {
                    break;
                }
            }
            
            return          pVar;
        }

        private void IncreaseSpot(int iX, int iY)
        {
            WorldGlobalVar pVar = getVar(iX + iY * c_iWidth + c_iStart);
            // Values cycle from 0 to NumberMax and back to 0, so with NumberMax 2 a cell goes 0,
            // 1, 2, 0. Value is a byte, so for NumberMax above 255 the increment past 255 wraps to
            // 0 in an unchecked context.
            if (pVar.Value < c_iNumberMax)
            {
                pVar.Value++;
            }
            else
            {
                pVar.Value = 0;
            }
        }

        public WorldGlobalVarArray(ArrayList pGlobalVars, int iNumber, int iStart, int iW, int iH, int iNumberMax)
        {
            WorldGlobalVar pVar = null;
            
            c_iNumber = iNumber;
            c_iStart = iStart;
            c_iWidth = iW;
            c_iHeight = iH;
            c_iNumberMax = iNumberMax;
            c_bChangeAjenct = false;
            c_bLoopV = false;
            c_bLoopH = false;

            c_pVars = new ArrayList();

            for (int i1 = 0; i1 < c_iHeight; ++i1)
            {
                for (int i2 = 0; i2 < c_iWidth; ++i2)
                {
                    // Cells are numbered row by row: width 3, height 2 and start 10 yield 10..15,
                    // and cell (1, 1) is 1 + 1*3 + 10 = 14.
                    pVar = new WorldGlobalVar(i2 + i1 * c_iWidth + c_iStart, 0);
                    c_pVars.Add(pVar);
                    // The same object goes into both lists, so value changes made through Click
                    // also show in the caller's global list.
                    pGlobalVars.Add(pVar);
                }
            }
        }

        public void Click(int iX, int iY)
        {
            IncreaseSpot(iX, iY);
            if (c_bChangeAjenct)
            {
                // A neighbour outside the grid is skipped unless the matching loop flag is set; in
                // that case the cell on the opposite edge is stepped instead. LoopH covers left
                // and right, LoopV covers top and bottom, and all three flags start false.
                if (iX > 0) { IncreaseSpot(iX - 1, iY); }
                else { if (c_bLoopH) { IncreaseSpot(c_iWidth - 1, iY); } }

                if (iX < (c_iWidth - 1)) { IncreaseSpot(iX + 1, iY); }
                else { if (c_bLoopH) { IncreaseSpot(0, iY); } }

                if (iY > 0) { IncreaseSpot(iX, iY - 1); }
                else { if (c_bLoopV) { IncreaseSpot(iX, c_iHeight - 1); } }

                if (iY < (c_iHeight - 1)) { IncreaseSpot(iX, iY + 1); }
                else { if (c_bLoopV) { IncreaseSpot(iX, 0); } }
            }
        }

        public int Number
        {
            get
            {
                return c_iNumber;
            }
        }

        public int Start
        {
            get
            {
                return c_iStart;
            }
        }

        public int Width
        {
            get
            {
                return c_iWidth;
            }
        }

        public int Height
        {
            get
            {
                return c_iHeight;
            }
        }

        public int NumberMax
        {
            get
            {
                return c_iNumberMax;
            }
        }

        public bool ChangeAjenct
        {
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                c_bChangeAjenct = value;
            }
        }

        public bool LoopH
        {
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                c_bLoopH = value;
            }
        }

        public bool LoopV
        {
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                c_bLoopV = value;
            }
        }

        public bool AllChecked
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                for (int i1 = 0; i1 < c_iWidth; ++i1)
                {
                    for (int i2 = 0; i2 < c_iHeight; ++i2)
                    {
                        // True only when every cell is nonzero. The loop walks column by column
                        // but covers the same cells, and a grid with zero width or height returns
                        // true.
                        if (getVar(c_iWidth * i2 + i1 + c_iStart).Value == 0) { return false; }
                    }
                }
                return true;
            }
        }

        public int Total
        {
            get
            {
                int iTotal = 0;
                int iCount = 0;
                int x = 1;

                for (int i1 = 0; i1 < c_iHeight; ++i1)
                {
                    for (int i2 = 0; i2 < c_iWidth; ++i2)
                    {
                        x = getVar(i1 * c_iWidth + i2 + c_iStart).Value;
                        // Cells are read in row-major order with iCount as their position, and
                        // each value is multiplied by Module.pow(NumberMax + 1, position). The
                        // grid therefore reads as a base-(NumberMax+1) number with the first cell
                        // lowest: NumberMax 2 and values 1, 2 give 1*1 + 2*3 = 7.
                        iTotal += (int) (x * Module.pow(c_iNumberMax + 1, iCount));
                        ++iCount;
                    }
                }

                return iTotal;
            }
        }

        
    }
}
