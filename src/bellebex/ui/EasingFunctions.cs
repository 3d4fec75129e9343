namespace bellebex.ui
{
    /// <summary>
    /// Easing curves for UI tweens: each maps the elapsed fraction t (0..1) to the travelled fraction (0..1).
    /// </summary>
    public static class EasingFunctions
    {
        /// <summary>
        /// Fast start, slowing to a stop: 1 - (1 - t)^3, so t = 0.5 gives 0.875.
        /// </summary>
        public static float EaseOutCubic(float t)
        {
            float u = 1f - t;
            return 1f - u * u * u;
        }
    }
}
