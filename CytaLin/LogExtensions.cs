using Microsoft.Extensions.Logging;

namespace CytaLin
{
    public static class LogExtensions
    {
        /// <summary>
        /// Gets a wrapper for the CytaLin logger that is compatible with the .NET Common Logging Infrastructure (<see cref="Microsoft.Extensions.Logging.ILogger"/>)
        /// </summary>
        /// <param name="cytaLin"></param>
        /// <returns></returns>
        public static ILogger AsMicrosoftLogger(this CytaLin.Commons.Interfaces.ICytaLin cytaLin)
        {
            // Only a Log can be adapted; any other ICytaLin implementation, or null, gives null.
            if (cytaLin is Log log)
            {
                return log.AsMicrosoftLogger();
            }

            return null;
        }
    }
}
