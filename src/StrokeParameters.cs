/*
 * Outline style with defaults: black color, width 1 and opacity 0.3.
 */
namespace Evvotor.ServerRender.Client
{
    public class StrokeParameters
    {
        public string Color { get; set; } = "#000000";
        public int Width { get; set; } = 1;
        public float Opacity { get; set; } = 0.3f;
    }
}
