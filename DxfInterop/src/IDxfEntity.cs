/*
 * Contract DxfWriter uses: write as text or binary, and expose the main layer, all layers and the
 * color.
 */
using System.Collections.Generic;
using System.IO;

namespace DxfInterop
{
    public interface IDxfEntity
    {
        void WriteEntity(StreamWriter sw);
        void WriteEntity(BinaryWriter bw);

        DxfLayer Layer { get; set; }
        List<DxfLayer> Layers { get; }
        int Color { get; set; }
    }
}
