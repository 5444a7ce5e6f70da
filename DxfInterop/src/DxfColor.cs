/*
 * Color index constants written to group 62: by-layer, by-block, default.
 */
namespace DxfInterop
{
    public class DxfColor
    {
        public const int ByLayer = 256;
        public const int ByBlock = 0;
        public const int Default = 7;
    }
}
