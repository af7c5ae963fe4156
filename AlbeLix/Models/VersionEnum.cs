/*
 * Internal enum of four edition names, valued zero to three.
 */
namespace AlbeLix.Models
{
    internal enum VersionEnum
    {
        fullversion,
        promoversion,
        testversion,
        freeversion,
    }
}
