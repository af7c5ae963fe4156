namespace AlbeLix.Models.Remote.Models
{
    /// <summary>
    /// A request handed to an <see cref="AlbeLix.Models.Remote.Interfaces.IRemoteEndpoint{T}"/>.
    /// </summary>
    public class RemoteEndpointRequest
    {
    }
}
