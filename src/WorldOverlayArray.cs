/*
 * Records a rectangle, an image file pointer with offset, and the number of a variable tied to the
 * overlay. WorldScreen.AddCodeKey creates one with the same rectangle as its clickable hotspot.
 */
using System.Collections;

namespace Divided
{
    unsafe class WorldOverlayArray
    {
        private int             c_iX;
        private int             c_iY;
        private int             c_iW;
        private int             c_iH;
        private sbyte*          c_lpsImage;
        private int             c_iOffset;
        private ArrayList       c_pConditions;
        /// <summary>
        /// Holds the variable number passed to the constructor as iVar; AddCodeKey passes its
        /// iVarNum here.
        /// </summary>
        private int             c_iVarDependant;

        public WorldOverlayArray(int iX, int iY, int iW, int iH, int iVar, sbyte* lpsImage, int iOffset)
        {
            c_iX = iX;
            c_iY = iY;
            c_iW = iW;
            c_iH = iH;
            c_iVarDependant = iVar;
            // Only the pointer is stored, so the image file name must stay valid while this object
            // is used.
            c_lpsImage = lpsImage;
            c_iOffset = iOffset;
        }

        public int X
        {
            get
            {
                return c_iX;
            }
        }

        public int Y
        {
            get
            {
                return c_iY;
            }
        }

        public int W
        {
            get
            {
                return c_iW;
            }
        }

        public int H
        {
            get
            {
                return c_iH;
            }
        }

        public sbyte* ImagePath
        {
            get
            {
                return c_lpsImage;
            }
        }

        public int Offset
        {
            get
            {
                return c_iOffset;
            }
        }

        public int VarDependant
        {
            get
            {
                return c_iVarDependant;
            }
        }

        
    }
}
