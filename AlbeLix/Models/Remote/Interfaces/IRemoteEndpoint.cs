/*
 * Generic contract whose single Request method takes a logger, request and request kind.
 */
using System.Threading.Tasks;
using CytaLin.Commons.Interfaces;
using AlbeLix.Models.Remote.Enums;
using AlbeLix.Models.Remote.Models;

namespace AlbeLix.Models.Remote.Interfaces
{
    public interface IRemoteEndpoint<T>
    {
        Task<T> Request(ICytaLin log, RemoteEndpointRequest request, RemoteRequestType remoteRequestType);
    }
}
