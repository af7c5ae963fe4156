/*
 * Internal enum of four OS names, valued zero through three.
 */
namespace AlbeLix.Models
{
    internal enum OsEnum
    {
        windows10,
        windows8,
        windows7,
        windowsvista,
    }
}
