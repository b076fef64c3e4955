/*
 * Records where an overlay image goes, its width and height, its file name pointer and offset, and
 * a list of integer condition codes; it loads and draws nothing itself.
 */
using System.Collections;

namespace Divided
{
    unsafe class WorldOverlay
    {
        private int             c_iX;
        private int             c_iY;
        private int             c_iW;
        private int             c_iH;
        private int             c_iOffset;
        /// <summary>
        /// Only the pointer is stored, so the string it points to must outlive this object.
        /// </summary>
        private sbyte*          c_lpsImage;
        private ArrayList       c_pConditions;

        /// <summary>
        /// Both constructors call this; the shorter one passes offset 0, the same default that
        /// Cursor and WorldScreen use.
        /// </summary>
        private void Init(int iX, int iY, int iW, int iH, sbyte* lpsImage, int iOffset)
        {
            c_iX = iX;
            c_iY = iY;
            c_iW = iW;
            c_iH = iH;
            c_lpsImage = lpsImage;
            c_iOffset = iOffset;

            c_pConditions = new ArrayList();
        }

        public WorldOverlay(int iX, int iY, int iW, int iH, sbyte* lpsImage, int iOffset)
        {
            Init(iX, iY, iW, iH, lpsImage, iOffset);
        }

        public WorldOverlay(int iX, int iY, int iW, int iH, sbyte* lpsImage)
        {
            Init(iX, iY, iW, iH, lpsImage, 0);
        }

        /// <summary>
        /// Conditions keep insertion order. getCondition reads them by that index from 0 to
        /// ConditionNumber-1, and the ArrayList indexer throws outside that range.
        /// </summary>
        public void addCondition(int iValue)
        {
            c_pConditions.Add(iValue);
        }

        public int getCondition(int iNumber)
        {
            return (int) c_pConditions[iNumber];
        }

        public int X
        {
            get
            {
                return      c_iX;
            }
        }

        public int Y
        {
            get
            {
                return      c_iY;
            }
        }

        public int W
        {
            get
            {
                return      c_iW;
            }
        }

        public int H
        {
            get
            {
                return      c_iH;
            }
        }

        public sbyte* ImagePath
        {
            get
            {
                return          c_lpsImage;
            }
        }

        public int Offset
        {
            get
            {
                return          c_iOffset;
            }
        }

        public int ConditionNumber
        {
            get
            {
                return          c_pConditions.Count;
            }
        }
    }
}
