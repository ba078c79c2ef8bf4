/*
 * Holds one mutable static switch, shared process-wide, initially true.
 */
namespace SVGLib
{
    public class Config
    {
        public Config() { }

        /// <summary>
        /// Static, so it is read without creating a Config instance.
        /// </summary>
        public static bool EmbedPowerPoint = true;
    }
}
