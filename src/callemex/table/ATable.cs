/*
 * Defines the serializable UnityEvent types that carry a cell or a table, and an abstract table
 * that stores its cells in one flat row-major list and looks them up by row and column or by
 * index.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace callemex
{
    namespace table
    {
        /// <summary>
        /// Serializable lets Unity show and save these events in the Inspector.
        /// </summary>
        [Serializable]
        public class InitializeCellEvent : UnityEvent<Cell>
        {

        }
        [Serializable]
        public class OnTableInitializedEvent : UnityEvent<ATable>
        {

        }
        /// <summary>
        /// Table
        /// 
        /// - Table
        ///  - Row
        ///   - Cell
        ///    - Entry
        /// </summary>
        public abstract class ATable : MonoBehaviour
        {
            public int rowCount = 2;
            public int columnCount = 2;

            public int CellCount
            {
                get
                {
                    return rowCount * columnCount;
                }
            }

            public IList<Cell> Cells { get; protected set; }

            public Cell GetCell(int rowIndex, int columnIndex)
            {
                // Row-major: row 1, column 0 of a 2-column table is 1*2+0 = 2.
                return GetCell(rowIndex * columnCount + columnIndex);
            }

            public Cell GetCell(int relativeIndex)
            {
                // Returns null until Cells holds exactly rowCount*columnCount entries.
                if (Cells == null || Cells.Count != CellCount)
                    return null;

                // A negative index counts from the end: -1 in a 4-cell table becomes 3, while -5
                // becomes -1 and is rejected below.
                if (relativeIndex < 0)
                    relativeIndex = CellCount + relativeIndex;

                if (relativeIndex < 0 || relativeIndex >= Cells.Count)
                    return null;

                return Cells[relativeIndex];
            }
        }
    }
}
