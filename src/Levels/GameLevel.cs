using System;
using System.Text.RegularExpressions;
using Enums;

namespace Levels
{
    public class GameLevel
    {
        /// <summary>
        /// The unique level type 
        /// </summary>
        public GameLevelType GameLevelType { get; private set; }

        /// <summary>
        /// The display name of the Level for presentation in the UI
        /// </summary>
        public string LevelTitle { get; private set; }

        /// <summary>
        /// The Description of the level that is displayed on the LevelSelect screen 
        /// </summary>
        public string LevelDescription { get; private set; }

        /// <summary>
        /// Whether to filter out the level when listing levels for gameplay 
        /// </summary>
        public bool Active { get; private set; }

        public GameLevelDefinitionEnum LevelDefinition { get; set; }

        public DLCPackEnum DlcPack { get; private set; }

        public GameLevel(GameLevelType gameLevelType, bool active = false, string titleOverride = null,
                         string levelDescription = "", 
                         GameLevelDefinitionEnum levelDef = GameLevelDefinitionEnum.Normal,
                         DLCPackEnum dlcPack = DLCPackEnum.None)
        {
            GameLevelType = gameLevelType;
            Active = active;
            LevelTitle = titleOverride ?? Regex.Replace(gameLevelType.ToString(), @"(\B[A-Z])", " $1");
            LevelDescription = levelDescription;
            LevelDefinition = levelDef;
            DlcPack = dlcPack;
        }
    }
}
