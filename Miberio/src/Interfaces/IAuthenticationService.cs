/*
 * A user account contract with asynchronous login under a cancellation token, registration, email
 * lookup and user update, plus logout and login status. It holds the current user settings and
 * per-user data, both as strings with an optional default and as typed objects with a default. An
 * upload queue with its count, a TryTwice wrapper that runs an action on the settings, and a
 * network UI switch sit alongside. It extends IDisposable, so whoever owns it should dispose of
 * it.
 */
using Miberio.Model.Entities;
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Miberio.Interfaces
{


    public interface IAuthenticationService : IDisposable
    {

        int GetUploadCount();

        Task<bool> UploadQueue();

        Task<bool> LoginAsync(string username, string password, CancellationToken cancellationToken);
        Task<bool> RegisterUserAsync(string FirstName, string Surname, string Email, string Password, BasicSettings user);

        Task<bool> UserEmailExistsAsync(string email);

        
        string CurrentUserName();

        void Logout();

        bool IsLoggedin();

        Task UpdateUser(bool new_user);

        BasicSettings CurrentUserSettings { get; set; }
        string GetUserData(string key, string def = null);
        void SetUserData(string key, string val);

        T GetUserObject<T>(string key, T def = default(T));
        void SetUserObject<T>(string key, T value);

        Task<RV> TryTwice<RV>(Func<BasicSettings, Task<RV>> action);

        bool SetNetworkUIEnabled(bool enabled);
    }
}
