/*
 * Orders a prefab's sections along x and derives each section's end from the next one's start, so
 * a lookup by x can find the sections covering that point.
 */
using System.Collections.Generic;
using System.Linq;
using Base;
using Enums;
using UnityEngine;

namespace Levels.PrefabSpawning
{
    /// <summary>
    /// The configuration for a number of subprefabs, this is currently only required by the RunningLine asset type
    /// </summary>
    public class RunningLinePrefabConfiguration : PrefabConfiguration
    {
        public float Difficulty;

        public LevelSection[] LevelSections;

        private bool _endXPositionsCalculated;

        public float SetSize { set { PrefabLength = value; } }

        private void Start()
        {
            if (LevelSections.Length == 0)
            {
                LevelSections = new[] {LevelSection.GetDefault()};
            }

            // Example: starts 0, 30 and 10 with length 50 sort to 0, 10, 30 and become the ranges
            // 0–10, 10–30 and 30–50.
            LevelSections = LevelSections.OrderBy(x => x.XPositionOfStartOfSubsection).ToArray();

            for (int i = 0; i < LevelSections.Length - 1; i++)
            {
                LevelSections[i].SetXPositionOfEndOfSubsection(LevelSections[i + 1].XPositionOfStartOfSubsection);
            }

            LevelSections.Last().SetXPositionOfEndOfSubsection(PrefabLength);

            _endXPositionsCalculated = true;
        }

        public List<LevelSection> GetSectionsForXPosition(float xPosition)
        {
            if (!_endXPositionsCalculated)
            {
                // Lookups may run before Unity calls Start, so the ranges are built on demand; the
                // end bound is exclusive, so an x at the full length matches nothing.
                Start();
            }

            return LevelSections.Where(x => xPosition >= x.XPositionOfStartOfSubsection && xPosition < x.XPositionOfEndOfSubsection).ToList();
        }

        public void SetDefaults()
        {
            Difficulty = StaticNumbers.DefaultPrefabDifficulty;
            LevelSections = new LevelSection[1] { LevelSection.GetDefault() };
        }
    }
}
