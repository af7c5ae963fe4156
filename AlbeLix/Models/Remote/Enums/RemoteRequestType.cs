/*
 * Chooses the request kind: Post is zero, Get is one.
 */
namespace AlbeLix.Models.Remote.Enums
{
    public enum RemoteRequestType
    {
        Post,
        Get
    }
}
