/*
 * Signature for handlers that receive progress updates as ProgressEventArgs from a sender.
 */
namespace Common
{
    public delegate void ProgressEventHandler(object sender, ProgressEventArgs e);
}
