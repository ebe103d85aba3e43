/*
 * The player's media kinds; MediaTypeConverter maps them to the app's enum by name.
 */
namespace FormsVideoLibrary
{
    public enum MediaType
    {
        Audio,
        Video,
        Other
    }
}
