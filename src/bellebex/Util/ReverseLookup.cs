namespace BelleBex.Util
{
    /// <summary>
    /// Maps a car ID to the index of its item: lookup[carID] is the index, or INVALID_LOOKUP.
    /// The owner fills the entries, since only it knows the IDs of its items.
    /// </summary>
    public class ReverseLookup<T>
    {
        public const byte INVALID_LOOKUP = byte.MaxValue;

        /// <summary>
        /// One entry per possible car ID (0 to 255).
        /// </summary>
        public const int SIZE = 256;

        public readonly byte[] lookup;

        public ReverseLookup(T[] items)
        {
            lookup = new byte[SIZE];
            for (int i = 0; i < lookup.Length; ++i)
            {
                lookup[i] = INVALID_LOOKUP;
            }
        }
    }
}
