/*
 * Geofence geometry as WKB bytes with a cache code, style sections and an icon. The client sorts
 * geofences by Order before sending them.
 */
namespace Evvotor.ServerRender.Client
{
    public class GeofenceParameters
    {
        public byte[] WKB { get; set; }
        public string Cachecode { get; set; }
        public StrokeParameters Stroke { get; set; }
        public FillParameters Fill { get; set; }
        public LabelParameters Label { get; set; }
        public int Order { get; set; }
        public IconParameters Icon { get; set; }
    }
}
