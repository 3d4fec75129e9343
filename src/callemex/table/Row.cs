/*
 * Empty component whose clones parent each row's cells in created tables.
 */
using UnityEngine;

namespace callemex
{
    namespace table
    {
        public class Row : MonoBehaviour
        {
        }
    }
}
