/*
 * Read-only contract exposing a customer message and a message.
 */
namespace AlbeLix.Models.Remote.Interfaces
{
    public interface IResponse
    {
        string CustomerMessage { get; }

        string Message { get; }
    }
}
