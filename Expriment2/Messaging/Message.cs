/*
 * The kinds of app-wide message, from sleep to a failed media pick.
 */
namespace Expriment2.Messaging
{
    public enum Message
    {
        Sleep,
        PickFile,
        PickMediaError
    }
}
