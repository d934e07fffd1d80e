/*
 * Loads each image afresh from the assembly's embedded PNG resources on every property read, so
 * each caller gets a new Bitmap.
 */
using System.Drawing;

namespace DRAMEVAN
{
    /// <summary>
    /// The images that the forms use, embedded from Resources/*.png (blank placeholders).
    /// </summary>
    internal static class Resource
    {
        internal static Bitmap refresh => Load("refresh");
        internal static Bitmap user => Load("user");
        internal static Bitmap WeighingScaleConnected => Load("WeighingScaleConnected");
        internal static Bitmap WeighingScaleDisconnected => Load("WeighingScaleDisconnected");
        internal static Bitmap visible => Load("visible");
        internal static Bitmap hide => Load("hide");

        /// <summary>
        /// A missing resource name gives a null stream, and the Bitmap constructor then throws.
        /// </summary>
        private static Bitmap Load(string name) =>
            new Bitmap(typeof(Resource).Assembly.GetManifestResourceStream("DRAMEVAN.Resources." + name + ".png"));
    }
}
