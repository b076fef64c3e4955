/*
 * Describes one screen: its number, type, offset and base image pointer, plus ordered lists of
 * pre-action lists, overlays, overlay arrays, hotspots and base image overrides. The Add methods
 * append to these lists; for hotspots, overlays and new pre-action lists they also return the new
 * object so the caller can keep configuring it. Get methods index the lists and Count properties
 * report their sizes. QHS_StandardMove and AddCodeKey build a hotspot together with a ready-made
 * action list in one call.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace Divided
{
    unsafe class WorldScreen
    {
        private int                         c_iNumber;
        private int                         c_iType;
        private int                         c_iOffset;
        private int                         c_iCustomFunction;
        private sbyte*                      c_lpsBaseImage;

        private ArrayList                   c_pPreActions;
        private ArrayList                   c_pOverlay;
        private ArrayList                   c_pOverlayArray;
        private ArrayList                   c_pHotspots;
        private ArrayList                   c_pOverwriteBaseImage;

        /// <summary>
        /// Both constructors call this, and the one without an offset passes 0. Every list starts
        /// empty and CustomFunction starts at 0.
        /// </summary>
        private void Init(int iNumber, int iType, int iOffset, sbyte* lpsBaseImage)
        {
            c_iNumber = iNumber;
            c_iType = iType;
            c_lpsBaseImage = lpsBaseImage;
            c_iOffset = iOffset;

            c_pPreActions = new ArrayList();
            c_pOverlay = new ArrayList();
            c_pOverlayArray = new ArrayList();
            c_pHotspots = new ArrayList();
            c_pOverwriteBaseImage = new ArrayList();

            c_iCustomFunction = 0;
        }

        public WorldHotspot AddHotspot(int iX1, int iY1, int iX2, int iY2)
        {
            // The public overloads default to cursor 1 with simple move off; only the private
            // overload, used by QHS_StandardMove, turns simple move on.
            return AddHotspot(iX1, iY1, iX2, iY2, 1, false);
        }

        public WorldHotspot AddHotspot(int iX1, int iY1, int iX2, int iY2, int iCursor)
        {
            return AddHotspot(iX1, iY1, iX2, iY2, iCursor, false);
        }

        private WorldHotspot AddHotspot(int iX1, int iY1, int iX2, int iY2, int iCursor, [MarshalAs(UnmanagedType.U1)]bool bSimpleMove)
        {
            WorldHotspot pHotspot = new WorldHotspot(iX1, iY1, iX2, iY2, iCursor, bSimpleMove);
            c_pHotspots.Add(pHotspot);

            return pHotspot;
        }

        public WorldScreen(int iNumber, int iType, int iOffset, sbyte* lpsBaseImage)
        {
            Init(iNumber, iType, iOffset, lpsBaseImage);
        }

        public WorldScreen(int iNumber, int iType, sbyte* lpsBaseImage)
        {
            Init(iNumber, iType, 0, lpsBaseImage);
        }

        public void AddOverwriteBaseImage(int iVarNumber, int iVarValue, sbyte* lpsBaseImage)
        {
            c_pOverwriteBaseImage.Add(new WorldOverwriteBaseImage(iVarNumber, iVarValue, lpsBaseImage));
        }

        public WorldOverwriteBaseImage GetOverwriteBaseImage(int iNumber)
        {
            return (WorldOverwriteBaseImage) c_pOverwriteBaseImage[iNumber];
        }

        public void AddPreActionList(WorldActionlist pActionList)
        {
            c_pPreActions.Add(pActionList);
        }

        public WorldActionlist AddPreActionList()
        {
            // Pre-action lists are created with type false and number 0, while the hotspot lists
            // built in this class use type true and number 0.
            WorldActionlist pActionlist = new WorldActionlist(false, 0);
            c_pPreActions.Add(pActionlist);

            return pActionlist;
        }

        public WorldActionlist GetPreActionList(int iNumber)
        {
            // Indexes by insertion order. An index outside 0..PreActionsCount-1 makes the
            // ArrayList indexer throw, and the same holds for the other Get methods.
            return (WorldActionlist)c_pPreActions[iNumber];
        }

        public WorldHotspot GetHotspot(int iNumber)
        {
            return (WorldHotspot)c_pHotspots[iNumber];
        }

        public WorldOverlay AddOverlay(int iX, int iY, int iW, int iH, sbyte* lpsFileName, int iOffset)
        {
            WorldOverlay pOverlay = new WorldOverlay(iX, iY, iW, iH, lpsFileName, iOffset);
            c_pOverlay.Add(pOverlay);

            return pOverlay;
        }

        public WorldOverlay AddOverlay(int iX, int iY, int iW, int iH, sbyte* lpsFileName)
        {
            WorldOverlay pOverlay = new WorldOverlay(iX, iY, iW, iH, lpsFileName);
            c_pOverlay.Add(pOverlay);

            return pOverlay;
        }

        public WorldOverlay GetOverlay(int iNumber)
        {
            return (WorldOverlay)c_pOverlay[iNumber];
        }

        public void AddOverlayArray(int iX, int iY, int iW, int iH, int iVar, sbyte* lpsImage, int iOffset)
        {
            c_pOverlayArray.Add(new WorldOverlayArray(iX, iY, iW, iH, iVar, lpsImage, iOffset));
        }

        public WorldOverlayArray GetOverlayArray(int iNumber)
        {
            return (WorldOverlayArray)c_pOverlayArray[iNumber];
        }

        public WorldAction QHS_StandardMove(int iX1, int iY1, int iX2, int iY2, int iTarget, int iCursor)
        {
            // Creates a simple-move hotspot with one type-true, number-0 list holding an action of
            // type 0 whose tag-0 parameter is the target. The action is returned so that more
            // parameters can be added.
            WorldAction pAction = AddHotspot(iX1, iY1, iX2, iY2, iCursor, true).AddActionlist(true,0).addAction(0);
            pAction.addParam(0, iTarget);

            return pAction;
        }

        public WorldAction QHS_StandardMove(int iX1, int iY1, int iX2, int iY2, int iTarget)
        {
            // Same as the overload above, with cursor 1.
            WorldAction pAction = AddHotspot(iX1, iY1, iX2, iY2, 1, true).AddActionlist(true,0).addAction(0);
            pAction.addParam(0, iTarget);

            return pAction;
        }

        public WorldActionlist AddCodeKey(int iX, int iY, int iW, int iH, int iVarNum, int iArrayNu, int iArrayX, int iArrayY, sbyte* lpsFileName, int iOffset, object pSound)
        {
            // The overlay array and the hotspot share the rectangle, but Check is inclusive, so
            // the hotspot spans iW + 1 by iH + 1 pixels: x 100 with width 40 accepts x 100 through
            // 140.
            AddOverlayArray(iX, iY, iW, iH, iVarNum, lpsFileName, iOffset);

            WorldActionlist pActionlist = AddHotspot(iX, iY, iX + iW, iY + iH).AddActionlist(true, 0);

            // Three actions are appended in this order and keep it in the list. First comes type 7
            // with the sound object, then type 11 with the array number and grid coordinates under
            // tags 0, 1 and 2, then type 1 with a single zero parameter.
            WorldAction pAction = pActionlist.addAction(7);
            pAction.addParamObject(0, pSound);

            pAction = pActionlist.addAction(11);
            pAction.addParam(0, iArrayNu);
            pAction.addParam(1, iArrayX);
            pAction.addParam(2, iArrayY);

            pAction = pActionlist.addAction(1);
            pAction.addParam(0, 0);

            // The list is returned so the caller can add conditions or further actions after the
            // three built here.
            return pActionlist;
        }

        public int Number
        {
            get
            {
                return      c_iNumber;
            }
        }

        public int Type
        {
            get
            {
                return      c_iType;
            }
        }

        public int Offset
        {
            get
            {
                return      c_iOffset;
            }
        }

        public sbyte* BaseImage
        {
            get
            {
                return      c_lpsBaseImage;
            }
        }

        public int PreActionsCount
        {
            get
            {
                return      c_pPreActions.Count;
            }
        }

        public int OverlayCount
        {
            get
            {
                return      c_pOverlay.Count;
            }
        }

        /// <summary>
        /// OverlayCount gives the number of plain overlays; this property gives the number of
        /// overlay arrays.
        /// </summary>
        public int OverlayCountArray
        {
            get
            {
                return      c_pOverlayArray.Count;
            }
        }

        public int HotspotCount
        {
            get
            {
                return      c_pHotspots.Count;
            }
        }

        public int OverwriteBaseImageCount
        {
            get
            {
                return      c_pOverwriteBaseImage.Count;
            }
        }

        /// <summary>
        /// Starts at 0 from Init. It is the only screen value that a property can change after
        /// construction.
        /// </summary>
        public int CustomFunction
        {
            get
            {
                return c_iCustomFunction;
            }

            set
            {
                c_iCustomFunction = value;
            }
        }
    }
}
