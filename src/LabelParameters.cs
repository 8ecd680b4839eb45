/*
 * Label text with colors defaulting to white stroke and black fill; Size and StrokeWidth start at
 * zero.
 */
namespace Evvotor.ServerRender.Client
{
    public class LabelParameters
    {
        public string Text { get; set; } = "";
        public byte Size { get; set; }
        public string StrokeColor { get; set; } = "#FFFFFF";
        public int StrokeWidth { get; set; }
        public string FillColor { get; set; } = "#000000";
    }
}
