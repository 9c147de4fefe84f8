using UnityEngine;

namespace Temple
{
    public static class MathExt
    {
        /// <summary>
        /// Rounds to the nearest multiple of step, e.g. 187.4 with step 5 gives 185.
        /// </summary>
        public static int RoundTo(this float value, int step)
        {
            return Mathf.RoundToInt(value / step) * step;
        }
    }
}
