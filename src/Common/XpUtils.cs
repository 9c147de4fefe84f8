namespace Common
{
    public static class XpUtils
    {
        /// <summary>
        /// XP at which sword levels 1 to 5 start.
        /// </summary>
        private static readonly int[] _swordLevelXp = { 0, 100, 300, 600, 1000 };

        /// <summary>
        /// Fill of the current level's bar, 0 to 1; the last level shows full.
        /// </summary>
        public static float SwordProgressFromXp(int xp)
        {
            for (int i = 1; i < _swordLevelXp.Length; i++)
            {
                if (xp < _swordLevelXp[i])
                    return (float)(xp - _swordLevelXp[i - 1]) / (_swordLevelXp[i] - _swordLevelXp[i - 1]);
            }
            return 1f;
        }
    }
}
