/*
 * Keeps the signed-in user's JWT and refresh token and routes authenticated API calls through
 * Execute. Execute refreshes the token once it is over ten minutes old and, if the call throws,
 * refreshes again and retries once. Password login uses an untokened client, builds a new User,
 * then loads its contract and display name. Refreshes are single-flight under _refreshLock, and a
 * failed refresh wipes the user's tokens so LoginIsValid turns false. LoggedIn and LoggedOut fire
 * only when LoginIsValid changes across the call. Other methods look up contracts, the name and a
 * per-contract folder, creating that folder under the first top-level folder when it is not found.
 */
using System;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using MibeRio.EaoRevit.Common.DataViews;
using MibeRio.EaoRevit.Common.ModelInterfaces;
using MibeRio.LDBIM.Import.Common.Async;
using MivoLia;
using MivoLia.Models;

namespace MibeRio.EaoRevit.EaoModel
{
    class EaoCredentials : IEaoCredentials
    {
        /// <summary>
        /// The current user, or null before the first login or Credentials assignment; LoginIsValid
        /// depends only on it having a non-empty Token. Refresh, logout and failed logins clear its
        /// fields in place rather than setting it to null.
        /// </summary>
        private User _user;
        /// <summary>
        /// Raised after each successful refresh with the refreshed User, before the refresh task
        /// completes; if a handler throws, that counts as a failed refresh and the user's tokens
        /// are cleared.
        /// </summary>
        public event IEaoCredentials.CredientialsRefreshedHandler CredentialsRefreshed;
        /// <summary>
        /// Raised by both Login overloads only when LoginIsValid went from false to true, so
        /// logging in again while already valid raises nothing.
        /// </summary>
        public event IEaoCredentials.LoggedInHandler LoggedIn;
        /// <summary>
        /// Raised only by a Logout whose revoke succeeded and which turned a valid login invalid;
        /// the failure path clears the credentials without raising it.
        /// </summary>
        public event IEaoCredentials.LoggedOutHandler LoggedOut;
        /// <summary>
        /// Starts at DateTime.MinValue, so on a fresh instance the first Execute refreshes before
        /// calling. Only a successful refresh and the Credentials setter change it.
        /// </summary>
        private DateTime _lastTokenRefresh = DateTime.MinValue;

        // Serialises token refresh: a caller arriving while a refresh is still
        // in flight gets that same refresh task instead of starting another one.
        private readonly object _refreshLock = new object();
        /// <summary>
        /// Task of the latest refresh; it is kept after completion, but only an unfinished one is
        /// handed to later callers.
        /// </summary>
        private Task _refreshInFlight;

        // Within this window Login(user, refresh) skips refreshing a token that
        // was already refreshed.
        private static readonly TimeSpan RefreshSkipWindow = TimeSpan.FromMinutes(5);

        /// <summary>
        /// Throws ArgumentException before any request when LoginIsValid is false. The client
        /// carries the token as it stands after the optional refresh, and the retry reuses that
        /// client, swapping only its JWT. Any exception type triggers the retry. Example: a call 12
        /// minutes after the last refresh refreshes first; if the call then throws, a second
        /// refresh runs before the one retry.
        /// </summary>
        public async Task<T> Execute<CLIENT, T>(AsyncContext context, Func<CLIENT, Task<T>> f) where CLIENT : Client
        {
            if (!LoginIsValid) throw new ArgumentException("Not logged in");

            // Refresh the token when it was last refreshed more than 10 minutes ago.
            // RefreshToken is single-flight (see _refreshLock above), so concurrent
            // callers share one network round-trip.
            var now = DateTime.Now;
            if (now - _lastTokenRefresh > TimeSpan.FromMinutes(10))
            {
                await RefreshToken(context, _user).ConfigureAwait(false);
            }

            CLIENT client = ClientFactory.CreateClient<CLIENT>(_user.Token);
            try
            {
                return await f(client).ConfigureAwait(false);
            }
            catch (Exception)
            {
                // for now, assume the problem was the authentication token and use the refresh token to retrieve a new one...
                await RefreshToken(context, _user).ConfigureAwait(false);

                // ...then try again
                client.SetJwtToken(_user.Token);
                // The retry has no catch, so a second exception reaches the caller; the refresh
                // before it may already have thrown and cleared the tokens, and that exception
                // then replaces the original one.
                return await f(client).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Executes a call whose result is not needed, such as AddAnalytics.
        /// </summary>
        public async Task Execute<CLIENT>(AsyncContext context, Func<CLIENT, Task> f) where CLIENT : Client
        {
            // Wraps f in a lambda whose 0 is discarded, so a call without a result shares the
            // typed overload's login check, refresh and single retry.
            await Execute<CLIENT, int>(context, async client =>
            {
                await f(client).ConfigureAwait(false);
                return 0;
            });
        }

        /// <summary>
        /// Builds a client with no token, needs no login and never refreshes; if f throws, f runs
        /// once more on the same client and a second exception propagates.
        /// </summary>
        public async Task<T> ExecuteAnon<CLIENT, T>(AsyncContext context, Func<CLIENT, Task<T>> f) where CLIENT : Client
        {
            CLIENT client = ClientFactory.CreateClient<CLIENT>();
            try
            {
                return await f(client).ConfigureAwait(false);
            }
            catch (Exception )
            {
                return await f(client).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Executes a call whose result is not needed, on an anonymous client: no JWT attached.
        /// </summary>
        public async Task ExecuteAnon<CLIENT>(AsyncContext context, Func<CLIENT, Task> f) where CLIENT : Client
        {
            // Discards the 0 returned by the wrapper, as the authenticated Execute<CLIENT> does.
            await ExecuteAnon<CLIENT, int>(context, async client =>
            {
                await f(client).ConfigureAwait(false);
                return 0;
            });
        }

        /// <summary>
        /// Same shape as ExecuteAnon: untokened client, one retry on any exception. The password
        /// Login uses it because no JWT exists yet at that point.
        /// </summary>
        public async Task<T> Execute1<CLIENT, T>(AsyncContext context, Func<CLIENT, Task<T>> f) where CLIENT : Client
        {
            CLIENT client = ClientFactory.CreateClient<CLIENT>();
            try
            {
                return await f(client).ConfigureAwait(false);
            }
            catch
            {
                return await f(client);
            }
        }

        /// <summary>
        /// Adopts an externally supplied User. When refresh is set, the token is refreshed into
        /// that User object before it becomes _user; if that refresh fails, its tokens are cleared,
        /// the exception propagates and _user stays as it was. A blank ContractId afterwards
        /// triggers InitialzeUserContract, which goes through Execute.
        /// </summary>
        public async Task Login(AsyncContext context, User user, bool refresh)
        {
            bool validBefore = LoginIsValid;
            if (refresh)
            {
                // Skip the network round-trip if the incoming User carries the same
                // refresh token as the current one and the token was refreshed within
                // the last few minutes.
                bool alreadyFresh = validBefore
                                    && _user.RefreshToken == user.RefreshToken
                                    && !string.IsNullOrEmpty(user.Token)
                                    && (DateTime.Now - _lastTokenRefresh) < RefreshSkipWindow;
                // Example: same refresh token, non-empty incoming token, last refresh 3 minutes
                // ago, so the refresh is skipped; at 6 minutes, or with a different refresh token,
                // it refreshes. When no login was valid before, it always refreshes.
                if (!alreadyFresh)
                    await RefreshToken(context, user).ConfigureAwait(false);
            }

            _user = user;
            if (!validBefore && LoginIsValid && LoggedIn != null)
            {
                await LoggedIn(context, this).ConfigureAwait(false);
            }

            // With a null user and refresh false, _user becomes null and InitialzeUserContract
            // returns empty without any request.
            if (string.IsNullOrWhiteSpace( _user?.ContractId))
            {
                await InitialzeUserContract( context).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Returns true on success; every failure surfaces as an exception, so false is never
        /// returned. On success the contract is loaded before the display name, both through
        /// Execute.
        /// </summary>
        public async Task<bool> Login(AsyncContext context, string email, string password)
        {
            bool result = false;
            bool validBefore = LoginIsValid;
            context.CancellationToken.ThrowIfCancellationRequested();
            UserLoginModel userData = new UserLoginModel { Email = email, Password = password };
            try
            {
                // Goes through Execute1 because Execute would throw while LoginIsValid is false; a
                // failed request is retried once before the exception escapes.
                TokenModel tokenModel = await Execute1<UserClient, TokenModel>(context,
                            client => client.Login1Async(userData, context.CancellationToken)
                            .ThrowOnBadResponse("Login"))
                            .ConfigureAwait(false);

                // Assigned directly rather than through Credentials, so _lastTokenRefresh is not
                // reset here, and the contract lookup below may refresh first.
                _user = new User
                {
                    Email = userData.Email,
                    Token = tokenModel.Token,
                    RefreshToken = tokenModel.RefreshToken,
                };

                if (!validBefore && LoginIsValid && LoggedIn != null)
                {
                    await LoggedIn(context, this);
                }
                await InitialzeUserContract(context).ConfigureAwait(false);
                await InitialzeUserName(context).ConfigureAwait(false);
                result = true;
            }
            catch (Exception exc)
            {
                // If the login failed part way, clear the the user so we're not left in an
                // potentially inconsistent state.
                if (_user != null)
                {
                    // If the login request itself failed, _user is still the user that preceded
                    // this call, and that object's tokens are the ones cleared here.
                    _user.Token = null;
                    _user.RefreshToken = null;
                    _user.ContractId = "";
                }
                // Rethrows the original exception; a LoggedIn already raised is not followed by
                // LoggedOut.
                throw;
            }
            return result;
        }

        public User Credentials
        {
            get { return _user; }
            set
            {
                // Refresh _lastTokenRefresh when there was no user before or the token changes.
                var prev = _user;
                _user = value;
                // Example: from null to a user, or between two users whose Token strings differ,
                // the refresh time becomes now and Execute waits 10 minutes before refreshing.
                // Setting null over a user, or assigning a user with the same Token, leaves it
                // unchanged.
                if (prev == null || _user != null && prev.Token != _user.Token)
                    _lastTokenRefresh = DateTime.Now;
            }
        }

        /// <summary>
        /// A null or empty Token makes it false; any other Token string counts as valid.
        /// </summary>
        public bool LoginIsValid => (_user != null) && (!string.IsNullOrEmpty( _user.Token));

        /// <summary>
        /// A caller arriving while a refresh runs gets that task even if it passed a different
        /// User, so its own user argument is not refreshed. RefreshTokenCore is async, so its
        /// cancellation check and any error land in the returned task instead of being thrown
        /// inside the lock. A finished task, successful or failed, is replaced by a new refresh.
        /// </summary>
        private Task RefreshToken(AsyncContext context, User user)
        {
            lock (_refreshLock)
            {
                if (_refreshInFlight != null && !_refreshInFlight.IsCompleted)
                    return _refreshInFlight;

                _refreshInFlight = RefreshTokenCore(context, user);
                return _refreshInFlight;
            }
        }

        /// <summary>
        /// Authenticates the refresh request with the current JWT and sends both tokens; only Token
        /// is replaced, and the stored RefreshToken is kept. The clearing in the catch also runs on
        /// cancellation.
        /// </summary>
        private async Task RefreshTokenCore(AsyncContext context, User user)
        {
            context.CancellationToken.ThrowIfCancellationRequested();
            TokenClient client = new TokenClient(Service.OperationsBaseURI, user.Token);
            try
            {
                // A refused refresh surfaces here as an ApiException from the client.
                var tokenResponse = await client.RefreshAsync(GetTokenModel(user), context.CancellationToken).ConfigureAwait(false);
                TokenModel tokens = tokenResponse.ThrowOnBadResponse("RefreshTokenCore");
                user.Token = tokens.Token;
                _lastTokenRefresh = DateTime.Now;
                if (CredentialsRefreshed != null) await CredentialsRefreshed(context, this, user).ConfigureAwait(false);
            }
            catch
            {
                user.Token = null;
                user.RefreshToken = null;
                user.ContractId = "";
                throw;
            }
        }
        
        /// <summary>
        /// ServicePointManager.Expect100Continue is process-wide, so the previous value is saved
        /// first and put back in finally on every path. When no login is valid, Execute rejects the
        /// revoke, so the catch clears the fields and the exception propagates.
        /// </summary>
        public async Task Logout(AsyncContext context)
        {
            bool expect100Continue = ServicePointManager.Expect100Continue;
            try
            {
                bool validBefore = LoginIsValid;
                context.CancellationToken.ThrowIfCancellationRequested();

                // .NET automatically sends "HTTP Expect 100 Continue"  for POST requests, however
                // we don't use it and use JWT security on the API.
                ServicePointManager.Expect100Continue = false;

                // Awaited before the local fields are cleared: Execute may first refresh the
                // token, and that refresh writes the new token back into the user.
                var response = Execute<TokenClient, MessageResponse>
                        (context, client => client.RevokeAsync(context.CancellationToken));
                await response.ThrowOnBadResponse("Logout").ConfigureAwait(false);

                // A failed revoke clears the local credentials in the catch below, so the user
                // is logged out locally either way.
                if (_user != null)
                {
                    _user.Token = null;
                    _user.Name = null;
                    _user.RefreshToken = null;
                    _user.ContractId = "";
                }

                // Raised after the fields are cleared, so handlers already see LoginIsValid as
                // false.
                if (validBefore && !LoginIsValid && LoggedOut != null)
                {
                    await LoggedOut(context, this).ConfigureAwait(false);
                }
            }
            catch (Exception exc)
            {
                if (_user != null)
                {
                    _user.Token = null;
                    _user.Name = null;
                    _user.RefreshToken = null;
                    _user.ContractId = "";
                }
                throw;
            }
            finally
            {
                ServicePointManager.Expect100Continue = expect100Continue;
            }
        }

        /// <summary>
        /// Copies the user's current JWT and refresh token into the request body for RefreshAsync.
        /// </summary>
        private TokenModel GetTokenModel(User user)
        {
            return new TokenModel
            {
                RefreshToken = user.RefreshToken,
                Token = user.Token,
            };
        }

        /// <summary>
        /// Returns empty with no request when there is no user. The name is built from the
        /// non-empty parts, each followed by a space: FirstName "X" and LastName "Y" give "X Y ",
        /// only "X" gives "X ", neither gives "". Exceptions are rethrown unchanged.
        /// </summary>
        public async Task<string> InitialzeUserName( AsyncContext context)
        {
            try
            {
                await Task.CompletedTask;
                if (_user == null) return "";
                
                context.CancellationToken.ThrowIfCancellationRequested();
                ContactModel contact = await Execute<UserClient, ContactModel>(context,
                    client => 
                        client.GetAsync( context.CancellationToken)
                        .ThrowOnBadResponse("InitialzeUserName")).ConfigureAwait(false);

                _user.Name = "";
                if (!string.IsNullOrEmpty(contact.FirstName)) _user.Name += contact.FirstName + " ";
                if (!string.IsNullOrEmpty(contact.LastName)) _user.Name += contact.LastName + " ";
                return _user.Name;
            }
            catch (Exception exc)
            {
                throw;
            }
        }

        /// <summary>
        /// Returns empty with no request when there is no user. Stores the chosen ContractId on
        /// _user and returns it, or empty when the list is empty, in which case ContractId becomes
        /// null. Exceptions are rethrown.
        /// </summary>
        public async Task<string> InitialzeUserContract( AsyncContext context)
        {
            try
            {
                await Task.CompletedTask;
                if (_user == null) return string.Empty;

                context.CancellationToken.ThrowIfCancellationRequested();
                var contracts = await Execute<EAContractClient, System.Collections.Generic.ICollection<EAContractModel>>
                    (context, client => client.GetAllAsync( context.CancellationToken)
                    .ThrowOnBadResponse("InitialzeUserContract")).ConfigureAwait(false);

                // Example: if contracts A and B come back and only B's ContactRoles contains
                // "Owner", B is chosen. If neither contains it, A is chosen, because the fallback
                // takes the first contract lacking "Owner", and when the owner search found
                // nothing that is simply the first contract.
                EAContractModel contract = contracts.FirstOrDefault( c => c.ContactRoles.Contains("Owner"));

                //Choose first contract by default
                if (contract == null) contract = contracts.FirstOrDefault( c => (!c.ContactRoles.Contains("Owner")));
                _user.ContractId = contract?.ContractId;
                return _user.ContractId ?? string.Empty;
            }
            catch (Exception exc)
            {
                throw;
            }
        }

        /// <summary>
        /// Returns null without a request when there is no user or contractId is blank. Otherwise
        /// it fetches that one contract by id through Execute and rethrows any failure.
        /// </summary>
        public async Task<EAContractModel> GetUserContract( AsyncContext context, string contractId)
        {
            try
            {
                await Task.CompletedTask;
                if (_user == null || string.IsNullOrWhiteSpace( contractId)) return null;

                context.CancellationToken.ThrowIfCancellationRequested();
                EAContractModel contract = await Execute<EAContractClient, EAContractModel>(context,
                    client => client.GetAsync(contractId, context.CancellationToken)
                    .ThrowOnBadResponse("GetUserContract")).ConfigureAwait(false);

                return contract;
            }
            catch (Exception exc)
            {
                throw;
            }
        }

        /// <summary>
        /// Unlike the other lookups it never throws: any exception, including cancellation and the
        /// not-logged-in check in Execute, is logged as critical and "" is returned. So "" means
        /// missing user, missing ContractId, empty tree or failure alike.
        /// </summary>
        public async Task<string> InitialzeUserRevitRootFolder( AsyncContext context)
        {
            try
            {
                await Task.CompletedTask;
                if (_user == null) return "";
                if (string.IsNullOrWhiteSpace( _user.ContractId)) return "";

                context.CancellationToken.ThrowIfCancellationRequested();
                var folders = await Execute<EAFolderClient, System.Collections.Generic.ICollection<EAFoldersTreeModel>>
                    (context, client => client.GetFoldersTreebyContractAsync( _user.ContractId, context.CancellationToken)
                    .ThrowOnBadResponse("InitialzeUserRevitRootFolder")).ConfigureAwait(false);

                // Quick search akin EaoCredentials.InitialzeUserContract
                // Find "Revit Plugin Root" folder if exist
                string rootFolderName = "Revit Plugin Root";
                string rootFolderId = GetFolderByName(folders, rootFolderName);
                // A folder is created only when the tree is non-empty, because its parent is the
                // first top-level folder. Its Title and Description are both the root name, and
                // the id that AddAsync yields is returned.
                if (string.IsNullOrWhiteSpace(rootFolderId) && (folders?.Any() ?? false))
                {
                    // if no root folder found then create new one and use it
                    var newFolder = new EAFolderNewModel
                    {
                        Description = rootFolderName,
                        ParentContractId = _user.ContractId,
                        ParentFolderId = folders.First().FolderId,
                        Title = rootFolderName
                    };
                    rootFolderId = await Execute<EAFolderClient, string>
                        (context, client => client.AddAsync(newFolder, context.CancellationToken)
                        .ThrowOnBadResponse("InitialzeUserRevitRootFolder")).ConfigureAwait(false);
                }
                return rootFolderId;
            }
            catch (Exception exc)
            {
                context.LogCritical("Initialze user Revit root Folder Exception: " + exc.Message);
                return "";
            }
        }

        /// <summary>
        /// Matches titles without regard to case via ToLowerInvariant, so "revit plugin root" also
        /// matches. Each level's own folders are checked before any child subtree, then each
        /// subtree is searched fully in order: a match three levels deep under the first folder
        /// wins over one two levels deep under the second. Returns "" when folders is null, empty
        /// or has no match.
        /// </summary>
        private static string GetFolderByName( System.Collections.Generic.ICollection<EAFoldersTreeModel> folders, string name)
        {
            if (folders?.Any() ?? false)
            {
                foreach (EAFoldersTreeModel folder in folders)
                {
                    // The null-conditional operators skip null entries and null titles at this
                    // level.
                    if (folder?.Title?.ToLowerInvariant() == name.ToLowerInvariant())
                    {
                        return folder.FolderId;
                    }
                }

                foreach (EAFoldersTreeModel folder in folders)
                {
                    string folderId = GetFolderByName(folder.Folders, name);
                    if (!string.IsNullOrWhiteSpace( folderId))
                    {
                        return folderId;
                    }
                }
            }
            return "";
        }
    }
}
