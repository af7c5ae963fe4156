/*
 * Contract for an asynchronous online check and opening a URL.
 */
using System.Threading.Tasks;

namespace AlbeLix.Interfaces
{
    public interface IInternetHelper
    {
        Task<bool> IsOnline();

        bool OpenUrl(string website);
    }
}
