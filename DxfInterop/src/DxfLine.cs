/*
 * Declares the DxfLine class in DxfInterop; it has no members.
 */
namespace DxfInterop
{
    public class DxfLine
    {
    }
}
