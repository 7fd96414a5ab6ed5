using MibeRio.EaoRevit.Common.DataViews;
using MibeRio.LDBIM.Import.Common.Async;
using System.Threading.Tasks;

namespace MibeRio.EaoRevit.Common.ViewInterfaces
{
    /// <summary>
    /// Embedded web client; reports address changes so pages can be mapped to entities.
    /// </summary>
    public interface IBrowserView
    {
        void Load(string uri);
        public delegate Task AdressChangedHandler(AsyncContext context, IBrowserView sender, string uri);
        event AdressChangedHandler AdressChanged;
        /// <summary>
        /// Reads the credentials currently held by the browser.
        /// </summary>
        Task<User> GetCredentials();
        /// <summary>
        /// Sets the user credentials to the browser if no previous credentials exists.
        /// </summary>
        /// <param name="user"></param>
        Task SetCredentials(User user);
        /// <summary>
        /// Forces to set the user credentials to the browser. Previous credentials are overwritten.
        /// </summary>
        /// <param name="user"></param>
        /// <returns></returns>
        Task SetCredentialsForced(User user);
    }
}
