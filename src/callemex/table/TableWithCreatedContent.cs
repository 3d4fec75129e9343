/*
 * Builds the table at Start. It clones the row prefab rowCount times and the cell prefab
 * columnCount times under each row, filling Cells in row-major order. cellInitializer fires as
 * each cell is added, and onTableInitialized fires once after all cells exist.
 */
using UnityEngine;
using System.Collections.Generic;

namespace callemex
{
    namespace table
    {
        public class TableWithCreatedContent : ATable
        {
            public Row rowPrefab;
            public Cell cellPrefab;

            public InitializeCellEvent cellInitializer;
            public OnTableInitializedEvent onTableInitialized;

            private void Start()
            {
                // Either refusal returns before Cells is assigned, so it stays null and GetCell
                // returns null.
                if (rowPrefab == null || cellPrefab == null)
                {
                    Debug.LogError("Can't create table: Row and/or Cell prefab not assigned.");
                    return;
                }

                if (transform.childCount > 0)
                {
                    Debug.LogError("Can't create table: Table must not have transform children.");
                    return;
                }

                Cells = new List<Cell>(CellCount);

                for (int r = 0; r < rowCount; ++r)
                {
                    // Cloning the row prefab under the table makes rows the only direct children;
                    // cells nest beneath them.
                    var row = Instantiate(rowPrefab, transform).transform;
                    row.localScale = rowPrefab.transform.localScale;
                    row.name = "<tr>" + (r + 1);

                    for (int c = 0; c < columnCount; ++c)
                    {

                        // For example, r=1, c=0 in a 2-column table gives 2, matching GetCell(1,
                        // 0).
                        int cellIndex = r * columnCount + c;
                        Cell cell = Instantiate(cellPrefab, row);
                        cell.transform.localScale = cellPrefab.transform.localScale;

                        cell.SetIndex(cellIndex);
                        Cells.Add(cell);
                        cell.name = "<td>" + (c + 1);

                        // Listeners see this cell already indexed and added to Cells, but later
                        // cells do not exist yet.
                        if (cellInitializer != null)
                            cellInitializer.Invoke(cell);
                    }
                }

                if (onTableInitialized != null)
                    onTableInitialized.Invoke(this);
            }
        }
    }
}
