/*
 * Describes a clickable rectangle with a cursor number, a simple-move flag, its own condition
 * codes and a list of WorldActionlist objects. Check tests a point against the rectangle, and
 * getActionlist collects the lists whose type flag and number both match. The
 * addVarDependantLocation helpers build ready-made action lists whose conditions name a variable
 * and a value and whose single action carries a location number.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace Divided
{
    class WorldHotspot
    {
        private int             c_iX1;
        private int             c_iY1;
        private int             c_iX2;
        private int             c_iY2;
        private int             c_iCursor;
        private bool            c_bSimpleMove;

        private ArrayList       c_pActionlists;
        private ArrayList       c_pConditions;

        /// <summary>
        /// All four constructors call this. Those without a cursor argument use cursor 1, and those
        /// without a flag use false.
        /// </summary>
        private void Init(int iX1, int iY1, int iX2, int iY2, int iCursor, [MarshalAs(UnmanagedType.U1)]bool bSimpleMove)
        {
            c_iX1 = iX1;
            c_iY1 = iY1;
            c_iX2 = iX2;
            c_iY2 = iY2;
            c_iCursor = iCursor;
            c_bSimpleMove = bSimpleMove;

            c_pActionlists = new ArrayList();
            c_pConditions = new ArrayList();
        }

        public WorldHotspot(int iX1, int iY1, int iX2, int iY2)
        {
            Init(iX1, iY1, iX2, iY2, 1, false);
        }

        public WorldHotspot(int iX1, int iY1, int iX2, int iY2, [MarshalAs(UnmanagedType.U1)]bool bSimpleMove)
        {
            Init(iX1, iY1, iX2, iY2, 1, bSimpleMove);
        }

        public WorldHotspot(int iX1, int iY1, int iX2, int iY2, int iCursor)
        {
            Init(iX1, iY1, iX2, iY2, iCursor, false);
        }

        public WorldHotspot(int iX1, int iY1, int iX2, int iY2, int iCursor, [MarshalAs(UnmanagedType.U1)]bool bSimpleMove)
        {
            Init(iX1, iY1, iX2, iY2, iCursor, bSimpleMove);
        }

        public void addCondition(int iValue)
        {
            c_pConditions.Add(iValue);
        }

        public int getCondition(int iNumber)
        {
            return (int) c_pConditions[iNumber];
        }

        public void addVarDependantLocation(int iVar, int iValue, int iLocation1, int iLocation2)
        {
            // Builds two lists of type true and number 0 that differ only in the third condition
            // code (1001 or 1004) and the target location. Each condition sequence is 1, the
            // variable, the code, 0, the value; this class stores these codes and does not
            // interpret them.
            WorldActionlist pActionlist = AddActionlist(true, 0);
            pActionlist.addCondition(1);
            pActionlist.addCondition(iVar);
            pActionlist.addCondition(1001);
            pActionlist.addCondition(0);
            pActionlist.addCondition(iValue);

            // Action type 0 gets one parameter, tag 0, holding the location, which addParam stores
            // as a float.
            pActionlist.addAction(0).addParam(0, iLocation1);

            pActionlist = AddActionlist(true, 0);
            pActionlist.addCondition(1);
            pActionlist.addCondition(iVar);
            pActionlist.addCondition(1004);
            pActionlist.addCondition(0);
            pActionlist.addCondition(iValue);

            pActionlist.addAction(0).addParam(0, iLocation2);
        }

        public void addVarDependantLocation(int iVar, int iValue, int iLocation)
        {
            // Single-location form: only the list with code 1001 is added.
            WorldActionlist pActionlist = AddActionlist(true, 0);
            pActionlist.addCondition(1);
            pActionlist.addCondition(iVar);
            pActionlist.addCondition(1001);
            pActionlist.addCondition(0);
            pActionlist.addCondition(iValue);

            pActionlist.addAction(0).addParam(0, iLocation);
        }

        public void AddActionlist(WorldActionlist pActionlist)
        {
            c_pActionlists.Add(pActionlist);
        }

        public WorldActionlist AddActionlist([MarshalAs(UnmanagedType.U1)]bool bType, int iNumber)
        {
            WorldActionlist pActionlist = new WorldActionlist(bType, iNumber);
            c_pActionlists.Add(pActionlist);
            return pActionlist;
        }

        /// <summary>
        /// Appends every matching list to pLists in the order the lists were added, without
        /// clearing pLists first, so the caller supplies and owns the result list.
        /// </summary>
        public void getActionlist([MarshalAs(UnmanagedType.U1)]bool bType, int iNumber, ArrayList pLists)
        {
            WorldActionlist pActionlist = null;
            
            for (int i = 0; i < c_pActionlists.Count; ++i)
            {
                pActionlist = (WorldActionlist) c_pActionlists[i];
                if (pActionlist.Type == bType && pActionlist.Number == iNumber)
                {
                    pLists.Add(pActionlist);
                }
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool Check(int iX, int iY)
        {
            // Both edges are inclusive: a hotspot from (10, 10) to (20, 20) accepts x 10 and x 20
            // but not x 21.
            if (iX >= c_iX1 && iX <= c_iX2 && iY >= c_iY1 && iY <= c_iY2) { return true; } else { return false; }
        }

        public int Cursor
        {
            get
            {
                return c_iCursor;
            }
        }

        public int ConditionNumber
        {
            get
            {
                return c_pConditions.Count;
            }
        }

         public bool SimpleMove 
         { 
             [return: MarshalAs(UnmanagedType.U1)]get
             {
                 return c_bSimpleMove;
             }
         }
    }
}
