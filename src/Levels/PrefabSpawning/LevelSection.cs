/*
 * Describes one stretch of a prefab: its start x, base height and height, plus an end x that only
 * SetXPositionOfEndOfSubsection assigns.
 */
using UnityEngine;

namespace Levels.PrefabSpawning
{
    [System.Serializable]
    public class LevelSection
    {
        public float BaseHeightAtPosition;
        public float XPositionOfStartOfSubsection;

        public float XPositionOfEndOfSubsection
        {
            get { return _xPositionOfEndOfSubsection; }
        }

        public float HeightOfSection;

        private float _xPositionOfEndOfSubsection;

        public void SetXPositionOfEndOfSubsection(float xPositionOfEndOfSubsection)
        {
            _xPositionOfEndOfSubsection = xPositionOfEndOfSubsection;
        }

        private static LevelSection _defaultSection;
        /// <summary>
        /// Caches one default and hands every caller that same object, so an end x set on it by one
        /// configuration is seen by all others using it.
        /// </summary>
        public static LevelSection GetDefault()
        {
            var section = _defaultSection;
            if (section == null)
            {
                 section = new LevelSection
                {
                    BaseHeightAtPosition = 0,
                    XPositionOfStartOfSubsection = 0,
                    HeightOfSection = 0
                };
                _defaultSection = section;
            }

            return section;
        }
    }
}
