using MibeRio.EaoRevit.Common.DataViews;
using MibeRio.LDBIM.Import.Common.Async;
using MivoLia;
using System.Threading.Tasks;

namespace MibeRio.EaoRevit.Common.ModelInterfaces
{
    /// <summary>
    /// Sign-in state for the planning service, plus events raised when it changes.
    /// </summary>
    public interface IEaoCredentials
    {
        /// <summary>
        /// Login on iLevel server given a user.
        /// </summary>
        /// <param name="user">The user.</param>
        /// <param name="refresh">True if the login is a refresh</param>
        /// <returns>The execution task.</returns>
        Task Login(AsyncContext context, User user, bool refresh);
        /// <summary>
        /// Login on iLevel server given a provided user name and password.
        /// </summary>
        /// <param name="email">The user email.</param>
        /// <param name="password">The user password.</param>
        /// <returns>The execution task.</returns>
        Task<bool> Login(AsyncContext context, string email, string password);
        /// <summary>
        /// Logout from iLevel server.
        /// </summary>
        /// <returns>The execution task.</returns>
        Task Logout(AsyncContext context);
        /// <summary>
        /// Initializes the user name 
        /// </summary>
        /// <returns>The execution task.</returns>
        Task<string> InitialzeUserName(AsyncContext context);
        /// <summary>
        /// Initializes the user contract 
        /// </summary>
        /// <returns>The execution task.</returns>
        Task<string> InitialzeUserContract(AsyncContext context);

        /// <summary>
        /// Returns a user contract
        /// </summary>
        /// <param name="contractId">The contract id</param>
        /// <returns> the contract model</returns>
        Task<EAContractModel> GetUserContract(AsyncContext context, string contractId);
        /// <summary>
        /// Initializes user root folder for store Revit files
        /// </summary>
        /// <returns></returns>
        Task<string> InitialzeUserRevitRootFolder(AsyncContext context);
        /// <summary>
        /// Returns the current credentials.
        /// </summary>
        /// <value>The current credentials.</value>
        User Credentials { get; }
        /// <summary>
        /// Indicates whether a valid user exists in the model.
        /// </summary>
        bool LoginIsValid { get; }
        /// <summary>
        /// Refreshed credientials delegate.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="refreshedCredentials">The refreshed credentials</param>
        public delegate Task CredientialsRefreshedHandler(AsyncContext context, IEaoCredentials sender, User refreshedCredentials);
        /// <summary>
        /// Event indicating that the credentails are been refreshed.
        /// </summary>
        event CredientialsRefreshedHandler CredentialsRefreshed;
        /// <summary>
        /// Logged in delegate.
        /// </summary>
        /// <param name="sender">Sender.</param>
        public delegate Task LoggedInHandler(AsyncContext context, IEaoCredentials sender);
        /// <summary>
        /// Event indicating that user has logged in.
        /// </summary>
        event LoggedInHandler LoggedIn;
        /// <summary>
        /// Logged out delegate.
        /// </summary>
        /// <param name="sender">Sender.</param>
        public delegate Task LoggedOutHandler(AsyncContext context, IEaoCredentials sender);
        /// <summary>
        /// Event indicating that user has logged out.
        /// </summary>
        event LoggedOutHandler LoggedOut;
    }
}
