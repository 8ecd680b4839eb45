/*
 * Track geometry and display options, sent by ServerRenderClient as JSON.
 */
using System;

namespace Evvotor.ServerRender.Client
{
    public class TrackParameters
    {
        public Guid? Id { get; set; }
        public byte[] WKB { get; set; }
        public int IconSize { get; set; } = 1;
        public string StrokeColor { get; set; }
        public int? StrokeWidth { get; set; }
        public bool? Visible { get; set; }
        public bool? DrawArrows { get; set; }
        public int? ZIndex { get; set; }
        /// <summary>
        /// Newtonsoft writes enums as numbers by default, so Solid is 0 and Dash is 1, and unset
        /// nullable fields are written as null.
        /// </summary>
        public LineStyle? LineStyle { get; set; }
        public byte[] Stops { get; set; }
        public byte[] Parkings { get; set; }
        public bool? Contour { get; set; }
    }

    public enum LineStyle
    {
        Solid,
        Dash
    }
}
