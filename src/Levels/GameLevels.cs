/*
 * Builds, on first request, one shared list of every level the game registers, each with its
 * active flag, level definition, DLC pack and display title. Every later caller gets that same
 * list back. Because the list lives in a static field, any change made through the returned
 * reference lasts for the rest of the run, including changes to the settable LevelDefinition.
 */
using System.Collections.Generic;
using Enums;

namespace Levels
{
    /// <summary>
    /// Offically registers all the current playable levels
    /// </summary>
    public static class GameLevels
    {
        /// <summary>
        /// Null until the first GetListOfGameLevels call, and the cached list after that.
        /// </summary>
        private static List<GameLevel> _gameLevels;

        /// <summary>
        /// Returns the same List instance on every call, so a caller that adds, removes or reorders
        /// entries changes what all later callers see.
        /// </summary>
        public static List<GameLevel> GetListOfGameLevels()
        {
            // The ?? keeps an existing list and builds a new one only while the field is null.
            // Entries without a title override take their title from the enum name, with a space
            // inserted before each inner capital: LakeLavamore becomes "Lake Lavamore". The DLC
            // entries pass explicit titles because DLC2_TheJourney would otherwise become "D L C2_
            // The Journey". Entries built with false, or with no active argument as Tutorial is,
            // stay in the list and are only marked inactive.
            _gameLevels = _gameLevels ??
                          new List<GameLevel>
                          {
                              new GameLevel(GameLevelType.Art, true),
                              new GameLevel(GameLevelType.BlingBling, true),
                              new GameLevel(GameLevelType.Bonus, true, levelDef: GameLevelDefinitionEnum.Bonus),
                              new GameLevel(GameLevelType.CandyLand, true),
                              new GameLevel(GameLevelType.Cereal, true),
                              new GameLevel(GameLevelType.Japan, true),
                              new GameLevel(GameLevelType.LakeLavamore, true),
                              new GameLevel(GameLevelType.Mexicana, true),
                              new GameLevel(GameLevelType.Space, true),
                              new GameLevel(GameLevelType.Safari, true),
                              new GameLevel(GameLevelType.TheMine, true),
                              
                              new GameLevel(GameLevelType.TimeTravel, false),
                              new GameLevel(GameLevelType.DLC2_TheJourney, true, "The Journey",levelDef: GameLevelDefinitionEnum.DLC, dlcPack: Enums.DLCPackEnum.DLC2),
                              new GameLevel(GameLevelType.DLC2_TheTomb, true, "The Tomb",levelDef: GameLevelDefinitionEnum.DLC, dlcPack: Enums.DLCPackEnum.DLC2),
                              new GameLevel(GameLevelType.DLC2_TheEscape, true, "The Escape", levelDef: GameLevelDefinitionEnum.DLC, dlcPack: Enums.DLCPackEnum.DLC2),
                              new GameLevel(GameLevelType.DLC1_2180, true, "2180", levelDef: GameLevelDefinitionEnum.DLC, dlcPack: Enums.DLCPackEnum.DLC1),
                              new GameLevel(GameLevelType.DLC1_Neon, true, "Neon", levelDef: GameLevelDefinitionEnum.DLC, dlcPack: Enums.DLCPackEnum.DLC1),
                              new GameLevel(GameLevelType.DLC1_MadScience, true, "Mad Science", levelDef: GameLevelDefinitionEnum.DLC, dlcPack: Enums.DLCPackEnum.DLC1),
                              new GameLevel(GameLevelType.DLC3_StickEmUp, false, "Stick Em Up", levelDef: GameLevelDefinitionEnum.DLC, dlcPack: Enums.DLCPackEnum.DLC3),
                              new GameLevel(GameLevelType.DLC3_Snowtopia, false, "Snowtopia", levelDef: GameLevelDefinitionEnum.DLC, dlcPack: Enums.DLCPackEnum.DLC3),
                              new GameLevel(GameLevelType.DLC3_PixelWorld, false, "Pixel World", levelDef: GameLevelDefinitionEnum.DLC, dlcPack: Enums.DLCPackEnum.DLC3),
                              
                              new GameLevel(GameLevelType.Tutorial, levelDef: GameLevelDefinitionEnum.Tutorial, titleOverride: "Tutorial")
                          };

            return _gameLevels;
        }
    }
}
