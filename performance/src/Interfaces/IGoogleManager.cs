/*
 * A contract for Google sign-in. LogIn takes two callbacks: one gets a GoogleUser and a string,
 * the other gets a bool. LogOut takes a completion callback.
 */
using System;
using performance.Models;

namespace performance.Interfaces
{
    public interface IGoogleManager
    {
        void LogIn(Action<GoogleUser, string> onLoginComplete, Action<bool> onLoginAlready);
        void CheckCurrentUser();
        void LogOut(Action onLogOutComplete);
    }
}
