/*
 * Contract for a progress dialog that can be shown and can accept posted text messages.
 */
namespace Common
{
    public interface IProcessProgressDialog
    {
        void PostMessage(string message);
        void Show();
    }
}
