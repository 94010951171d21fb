/*
 * Declares an empty public class with no members or state.
 */
namespace PhotoAlbum
{
    public class PhotoAlbumCL
    {
    }
}
