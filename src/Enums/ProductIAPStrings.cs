/*
 * Defines the store product identifiers as string constants and gathers them in ProductIAPList.
 * The list holds each of the thirteen constants once, in declaration order. A new product constant
 * therefore also has to be added to the list before it appears there.
 */
using System.Collections.Generic;

namespace Enums
{
	public static class ProductIAPStrings
	{
        public const string SciFiDLCPack = "scifidlcpack";
        public const string AdventureDLCPack = "adventuredlcpack";
        public const string FuntopiaDLCPack = "funtopiadlcpack";
		public const string ThreeDLCPackBundle = "threedlcpackbundle";
		public const string AllCostumesIAP = "allcostumesiap";
		public const string EverythingIAP = "everythingiap";
		public const string Unlimited2NdLives = "unlimited2ndlives";
		public const string DoubleXP = "doublexp";
        public const string DoubleTokens = "doubletokens";
		public const string FusionCells10 = "fusioncells10";
		public const string FusionCells25 = "fusioncells25";
		public const string FusionCells50 = "fusioncells50";
        public const string AllCostumesIAPDiscount = "allcostumesiapdiscount";

        /// <summary>
        /// Built from the constants above when the class is first used.
        /// </summary>
        public static List<string> ProductIAPList = new List<string>
        {
            SciFiDLCPack,
            AdventureDLCPack,
            FuntopiaDLCPack,
            ThreeDLCPackBundle,
            AllCostumesIAP,
            EverythingIAP,
            Unlimited2NdLives,
            DoubleXP,
            DoubleTokens,
            FusionCells10,
            FusionCells25,
            FusionCells50,
            AllCostumesIAPDiscount
		};
		
	}
}
