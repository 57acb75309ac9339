/*
 * How PerfectPixelCamera2D sizes its camera.
 */
namespace Utils
{
    public enum PerfectPixelCamera2DBehaviour
    {
        MatchOnHeight,
        MatchOnWidth
    }
}
