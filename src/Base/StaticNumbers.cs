/*
 * Holds shared numeric settings for scoring, level length, spawn offsets and distances. They are
 * public static fields rather than constants, so any code may change them at run time, and every
 * later reader then sees the new value.
 */
namespace Base
{
    public static class StaticNumbers
    {
        public static int ScorePerMRun = 0;

        public static int ScorePerCassette = 100;

        public static float ScoreRefreshTime = 0.1f;

        public static float DefaultPrefabDifficulty = 5.0f;

        public static float BackgroundXOffset = 0f;

        public static float BackgroundYOffset = 0f;

        public static double MaxLevelDistance = 100;

        public static float MinDistanceForGCTerrain = 20f;
        public static float MinDistanceForGCCollectables = 20f;
        public static double XOffsetForSpawning = 60;
        public static double XOffsetForBackgroundBackgroundSpawning = 60;
        public static double MinDistanceForBackgroundBackgroundSpawning= 100;
        public static double XOffsetForBackgroundForegroundSpawning = 20;
        public static double MinDistanceForBackgroundForegroundSpawning = 10;
    }
}
