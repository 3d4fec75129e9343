/*
 * Holds a cell's position in its table's flat row-major list, assigned through SetIndex.
 */
using UnityEngine;
using System;

namespace callemex
{
    namespace table
    {
        public class Cell : MonoBehaviour
        {
            public int Index { get; private set; }
            public void SetIndex(int i)
            {
                Index = i;
            }
        }
    }
}
