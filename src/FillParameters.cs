/*
 * Polygon fill settings with defaults for color, opacity and texture.
 */
namespace Evvotor.ServerRender.Client
{
    public class FillParameters
    {
        public string Color { get; set; } = "#CDDF25";
        public float Opacity { get; set; } = 0.3f;
        public string Texture { get; set; } = "";
    }
}
