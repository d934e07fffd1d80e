/*
 * Holds per-user settings: an optional site ID and boolean switches for tolerance, scale size,
 * scale bypass and FBU articles, all false by default.
 */
namespace DRAMEVAN.Services.DTOs
{
    public class UserConfig
    {
        public string? SiteID { get; set; }
        public bool EnableTolerance { get; set; }
        public bool BigWeighingScale { get; set; }
        public bool ByPassWeighingScale { get; set; }
        public bool EnableFbuArticle { get; set; }
        public bool IsCurrentArticleFbu { get; set; }
    }
}
