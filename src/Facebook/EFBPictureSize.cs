/*
 * Picture sizes the graph service offers; NONE leaves the choice to the width and height asked.
 */
namespace Fenrivel.Facebook
{
    public enum EFBPictureSize
    {
        NONE,
        SQUARE,
        SMALL,
        NORMAL,
        LARGE,
    }
}
