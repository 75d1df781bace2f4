// Stand-in for the Facebook SDK (Facebook.Unity), a sign-in service: a login answers with a token
// for the user id in the setting FB_USER_ID, and as cancelled when that setting is empty.
using System;
using System.Collections.Generic;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
    }

    public interface ILoginResult : IResult
    {
        AccessToken AccessToken { get; }
    }

    public class AccessToken
    {
        public string UserId { get; internal set; }
        public string TokenString { get; internal set; }
        public DateTime ExpirationTime { get; internal set; }
    }

    class LoginResult : ILoginResult
    {
        public string Error { get; set; }
        public bool Cancelled { get; set; }
        public AccessToken AccessToken { get; set; }
    }

    public static class FB
    {
        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get; private set; }

        public static void Init(InitDelegate onInitComplete = null)
        {
            IsInitialized = true;
            onInitComplete?.Invoke();
        }

        public static void ActivateApp() { }

        /// <summary>
        /// The permissions are ignored and the callback runs before this call returns, unlike the
        /// Facebook SDK, which asks the user and answers later.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            string userId = Environment.GetEnvironmentVariable("FB_USER_ID");
            IsLoggedIn = !string.IsNullOrEmpty(userId);
            var result = new LoginResult { Cancelled = !IsLoggedIn };
            if (IsLoggedIn)
                result.AccessToken = new AccessToken { UserId = userId, TokenString = Guid.NewGuid().ToString("N"), ExpirationTime = DateTime.UtcNow.AddDays(60) };
            callback?.Invoke(result);
        }

        public static void LogOut() { IsLoggedIn = false; }
    }
}
