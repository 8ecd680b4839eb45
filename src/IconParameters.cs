/*
 * Icon image as raw bytes, which Newtonsoft serializes as a base64 string.
 */
namespace Evvotor.ServerRender.Client
{
    public class IconParameters
    {
        public byte[] Image { get; set; }
    }
}
