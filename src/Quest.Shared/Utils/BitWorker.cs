namespace Quest.Shared.Utils
{
    /// <summary>
    /// Helpers for bit masks
    /// </summary>
    public static class BitWorker
    {
        /// <summary>
        /// Tells whether every bit of the mask is set in the value
        /// </summary>
        /// <param name="value">Value</param>
        /// <param name="mask">Mask</param>
        /// <returns>True when the value contains the mask</returns>
        public static bool ContainsBitMask(int value, int mask)
        {
            return (value & mask) == mask;
        }
    }
}
