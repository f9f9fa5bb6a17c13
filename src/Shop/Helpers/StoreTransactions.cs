/*
 * Static store helpers that convert between tokens and fusion cells at a fixed 250 tokens per
 * cell. Balance changes are written to the shared GlobalControl instance.
 */
using System;
using Base;
using Enums;

namespace Shop.Helpers
{
    public static class StoreTransactions
    {
        static int NumberOfTokensToFusionCells = 250;

        public static int CalculateNumberOfFusionCells(int tokensShort)
        {
            // Rounds up so the cells cover the whole shortfall: 251 tokens short gives 251 / 250 =
            // 1.004, which rounds up to 2 cells.
            return (int)Math.Ceiling((double)tokensShort / NumberOfTokensToFusionCells);
        }

        public static void ExchangeFusionCellsForTokens(int fusionCellToExchange)
        {
            int tokensConverted = fusionCellToExchange * NumberOfTokensToFusionCells;
            
            GlobalControl.Instance.TokenBalance += tokensConverted;
            GlobalControl.Instance.FusionCellBalance -= fusionCellToExchange;

            // Saves after both balances have changed, so one save stores the whole exchange.
            GlobalControl.Instance.SavePlayerData();
        }

        private static void PurchasedDLCPack(DLCPackEnum dlcPack)
        {
            GlobalControl.Instance.AddDLCPack(dlcPack);
        }

        public static bool PurchaseAllOutfitPromotion()
        {
            return GlobalControl.Instance.GetAllAccessoriesUnlocked();
        }
    }
}
