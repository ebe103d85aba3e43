/*
 * The app's media kinds, mirrored by name in the player library's MediaType.
 */
namespace Expriment2
{
    public enum MediaType
    {
        Audio,
        Video,
        Other
    }
}
