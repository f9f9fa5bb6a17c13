/*
 * Level themes with implicit values from Art = 0 to Tutorial = 23. Unity stores serialized enums
 * as integers, so adding a member anywhere but the end would shift the saved value of every later
 * member.
 */
using System;






namespace Enums
{
    [Serializable]
    public enum GameLevelType
    {
        Art,
        BlingBling,
        CandyLand,
        Cereal,
        Japan,
        LakeLavamore,
        Mexicana,
        Space,
        Safari,
        TheMine,
        TimeTravel,
        Bonus,
        DLC2_TheJourney,
        DLC2_TheTomb,
        DLC2_TheEscape,
        All,
        MenuScreen,
        DLC1_2180,
        DLC1_Neon,
        DLC1_MadScience,
        DLC3_StickEmUp,
        DLC3_Snowtopia,
        DLC3_PixelWorld,
        Tutorial
    }
}
