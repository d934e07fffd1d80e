/*
 * Holds the fixed registry of supported marketplaces, each pairing a numeric id with an uppercase
 * name code; ids run 1 to 6 in list order, and the list is exposed as read-only.
 */
using System.Collections.Generic;

namespace DRAMEVAN.Domain
{
    /// <summary>
    /// The canonical registry of all supported marketplaces.
    /// </summary>
    public static class MarketplaceConstants
    {
        public static readonly IReadOnlyList<Marketplace> SupportedMarketplaces = new List<Marketplace>
        {
            new Marketplace(1, "AMAZON_USA"),
            new Marketplace(2, "AMAZON_CA"),
            new Marketplace(3, "AMAZON_UK"),
            new Marketplace(4, "AMAZON_EU"),
            new Marketplace(5, "AMAZON_AU"),
            new Marketplace(6, "AMAZON_DE")
        };
    }
}
