/*
 * Keeps every registered item plus an ordered row of active items, draws that row and maps a
 * horizontal pointer position to a slot in it. Slot i's left edge is 412 - 50*count + 100*i, and a
 * slot is hit strictly between that edge and 75 to its right. RenderFin, Click and RClick each
 * repeat this formula, so a change must be made in all of them. Items must be registered with
 * AddItem before ActivateItem or Click can place them in the row.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace Divided
{
    unsafe partial class WorldInventory
    {
        /// <summary>
        /// Starts at 0 and is moved by the two Render overloads, then passed as the last DrawImage
        /// argument for every item.
        /// </summary>
        private float                  c_fSemiTransparent;

        private FullScreenImage*       c_pFullScreenImage;
        private ArrayList              c_pActiveItems;
        private ArrayList              c_pAllItems;
        private D3Dmat*                c_pD3Dmat;

        public WorldInventory()
        {
            c_pActiveItems = new ArrayList();
            c_pAllItems = new ArrayList();
            c_pFullScreenImage = Module.New<FullScreenImage>();
        }

        [return: MarshalAs(UnmanagedType.U1)]
        private bool RenderFin(int iX)
        {
            int iCoor = 0;
            int iCoorBasic = (c_pActiveItems.Count * -50);
            bool bOver = false;

            for (int i = 0; i < c_pActiveItems.Count; ++i)
            {
                // With three active items the edges are 262, 362 and 462, all drawn at y 512.
                iCoor = iCoorBasic + (i * 100) + 412;
                Module.DrawImage(c_pFullScreenImage, getActiveItemBN(i).BaseTexture, iCoor, 512, c_fSemiTransparent);
                if (iX > iCoor && iX < iCoor + 75)
                {
                    bOver = true;
                }
            }

            return bOver;
        }

        private WorldItem getActiveItemBN(int iNumber)
        {
            return (WorldItem)c_pActiveItems[iNumber];
        }

        /// <summary>
        /// Does nothing if an item with that number is already active or if no registered item has
        /// it, so this path never adds a duplicate.
        /// </summary>
        private void InsertActiveItem(int iNumber, int iPos)
        {
            WorldItem pItem = null;
            
            for (int i = 0; i < c_pActiveItems.Count; ++i)
            {
                pItem = (WorldItem)c_pActiveItems[i];
                if (pItem.Number == iNumber)
                {
                    return;
                }
            }

            for (int i = 0; i < c_pAllItems.Count; ++i)
            {
                pItem = (WorldItem)c_pAllItems[i];
                if (pItem.Number == iNumber)
                {
                    // A position at or beyond the size of the full item list appends the item to
                    // the end of the row.
                    if (iPos >= c_pAllItems.Count)
                    {
                        c_pActiveItems.Add(pItem);
                    }
                    else
                    {
                        c_pActiveItems.Insert(iPos, pItem);
                    }
                }
            }
        }

        public void AddItem(int iNumber, sbyte* lpcBaseTexture, sbyte* lpcCursorImg1, sbyte* lpcCursorImg1_alpha, sbyte* lpcCursorImg2, sbyte* lpcCursorImg2_alpha, ushort* lpcSound, int iWidth, int iHeight, int iHotspotX, int iHotspotY, int iOffset, int iShowScreen)
        {
            c_pAllItems.Add(new WorldItem(iNumber, lpcBaseTexture, lpcCursorImg1, lpcCursorImg1_alpha, lpcCursorImg2, lpcCursorImg2_alpha, lpcSound, iWidth, iHeight, iHotspotX, iHotspotY, iOffset, iShowScreen));
        }

        public WorldItem GetItem(int iNumber)
        {
            WorldItem pWI = null;
            
            for (int i = 0; i < c_pAllItems.Count; ++i)
            {
                pWI = (WorldItem)c_pAllItems[i];
                if (pWI.Number == iNumber)
                {
                    return pWI;
                }
            }

            return null;
        }

        public void ActivateItem(int iNumber)
        {
            InsertActiveItem(iNumber, c_pActiveItems.Count);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool Render(int iX)
        {
            // Each call with a pointer raises the value by 0.02, up to 0.65. The parameterless
            // overload lowers it by 0.02, down to 0.25, so starting from the initial 0 its first
            // call jumps straight to 0.25.
            c_fSemiTransparent = Math.Min(c_fSemiTransparent + 0.02f, 0.65f);
            return RenderFin(iX);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool Render()
        {
            c_fSemiTransparent = Math.Max(c_fSemiTransparent - 0.02f, 0.25f);
            // With 28 or fewer active items, x = -999 lies left of every slot, so this overload
            // returns false.
            return RenderFin(-999);
        }

        public void Click(int iX, int iItem)
        {
            int iCoor = 0;
            int iCoorBasic = (c_pActiveItems.Count * -50);
            
            for (int i = 0; i < c_pActiveItems.Count; ++i)
            {
                iCoor = iCoorBasic + (i * 100) + 412;
                // The dropped item goes before the first slot whose left edge is right of the
                // pointer: with edges 262, 362 and 462 and x 300, it lands at index 1. If no edge
                // qualifies, 999 appends it as long as there are at most 999 registered items.
                if (iX < iCoor)
                {
                    InsertActiveItem(iItem, i);
                    return;
                }
            }
            InsertActiveItem(iItem, 999);
        }

        public int Click(int iX)
        {
            int iCoor = 0;
            int iCoorBasic = (c_pActiveItems.Count * -50);
            int iNumber = 0;

            for (int i = 0; i < c_pActiveItems.Count; ++i)
            {
                iCoor = iCoorBasic + (i * 100) + 412;
                // A hit removes the item from the row and returns its number. The item stays in
                // the full item list, so ActivateItem or Click can restore it; 0 is returned when
                // no slot is hit.
                if (iX > iCoor && iX < iCoor + 75)
                {
                    iNumber = getActiveItemBN(i).Number;
                    c_pActiveItems.RemoveAt(i);
                    return iNumber;
                }
            }

            return 0;
        }

        public int RClick(int iX)
        {
            int iCoor = 0;
            int iCoorBasic = (c_pActiveItems.Count * -50);

            for (int i = 0; i < c_pActiveItems.Count; ++i)
            {
                iCoor = iCoorBasic + (i * 100) + 412;
                if (iX > iCoor && iX < iCoor + 75)
                {
                    // Same hit test as Click(int), but the row is left unchanged.
                    return ((WorldItem) c_pActiveItems[i]).Number;
                }
            }

            return 0;
        }

        public ArrayList ActiveItems
        {
            get
            {
                // Returns the live list, so changes made by the caller affect the row directly.
                return          c_pActiveItems;
            }
        }
    }
}
