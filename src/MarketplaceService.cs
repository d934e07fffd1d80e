/*
 * Supplies a fixed list of marketplaces, built once in the constructor. Each request returns a
 * fresh list that starts with a placeholder entry whose id is 0.
 */
using System.Collections.Generic;

namespace DRAMEVAN
{
    public class MarketplaceService
    {
        private List<Marketplace> marketplaces;

        public MarketplaceService()
        {
            marketplaces = new List<Marketplace>
        {
            new Marketplace(1, "AMAZON_USA"),
            new Marketplace(2, "AMAZON_CA"),
            new Marketplace(3, "AMAZON_UK"),
            new Marketplace(4, "AMAZON_EU"),
            new Marketplace(5, "AMAZON_AU")
        };
        }

        public List<Marketplace> GetMarketplaces()
        {
            List<Marketplace> allMarketplaces = new List<Marketplace>
        {
            new Marketplace(0, "--Select--")
        };
            // The placeholder sits at index 0, so the real entries start at index 1. Adding to or
            // removing from the returned list leaves the stored list unchanged.
            allMarketplaces.AddRange(marketplaces);
            return allMarketplaces;
        }
    }
}
