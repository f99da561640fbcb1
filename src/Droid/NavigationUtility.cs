/*
 * Keeps a stack of page names in AndroidGlobal.NavigationStack to track where the user has
 * navigated, and restarts MainActivity or HomePage with that stack emptied. AddNewPage creates the
 * stack when it is null or empty, RemoveLastPage keeps a lone homepage entry, and GetPreviousPage
 * reads the entry under the top without changing the stack. BackToLogin also ends the session,
 * removes the stored credential and stops the media service before showing MainActivity.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;

namespace RalreLor.Droid
{
    public class NavigationUtility
    {
        public static void AddNewPage(string pagename)
        {
            // A null or empty stack is replaced with a new one before the push.
            if (AndroidGlobal.NavigationStack != null && AndroidGlobal.NavigationStack.Count > 0)
            {
                AndroidGlobal.NavigationStack.Push(pagename);
            }
            else
            {
                AndroidGlobal.NavigationStack = new Stack<string>();
                AndroidGlobal.NavigationStack.Push(pagename);
            }
        }

        public static void RemoveLastPage()
        {
            if (AndroidGlobal.NavigationStack != null)
            {
                // A lone "homepage" entry in any letter case is never popped, so the stack keeps
                // its root page.
                if (AndroidGlobal.NavigationStack.Count > 1 || (AndroidGlobal.NavigationStack.Count > 0 && AndroidGlobal.NavigationStack.Peek().ToLower() != "homepage"))
                {
                    AndroidGlobal.NavigationStack.Pop();
                }
            }
        }

        public static string GetPreviousPage()
        {
            string result = "";
            try
            {
                if (AndroidGlobal.NavigationStack != null)
                {
                    if (AndroidGlobal.NavigationStack.Count > 0)
                    {
                        // The top is popped only to peek below it and is pushed back afterwards,
                        // so the stack ends unchanged; e.g. [HomePage, Albums, Player] with Player
                        // on top returns Albums, a single entry returns itself, and a null or
                        // empty stack returns an empty string.
                        var curs = AndroidGlobal.NavigationStack.Peek();
                        AndroidGlobal.NavigationStack.Pop();
                        if (AndroidGlobal.NavigationStack.Count > 0)
                        {
                            result = AndroidGlobal.NavigationStack.Peek();
                        }
                        else
                        {
                            result = curs;
                        }
                        AndroidGlobal.NavigationStack.Push(curs);
                    }
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
            return result;
        }

        public static void ClearNavigationStack()
        {
            if (AndroidGlobal.NavigationStack != null)
            {
                // A null stack stays null; only a non-empty one is cleared and replaced.
                if (AndroidGlobal.NavigationStack.Count > 0)
                {
                    AndroidGlobal.NavigationStack.Clear();
                    AndroidGlobal.NavigationStack = new Stack<string>();
                }
            }
        }

        public static void BackToLogin()
        {
            LoginUtility.CleanSessionValue();
            ClearNavigationStack();
            AndroidKeyChainUtility.RemoveCredential();

            // Playback is stopped and the music service unbound before MainActivity is started.
            App.Current.QUATELORMediaService.Stop();
            App.Current.QUATELORMusicApplication.UnBind();

            Intent intent = new Intent(Application.Context, typeof(MainActivity));
            // NewTask is needed because the activity is started from the application context, not
            // from an activity; ClearTop removes any activities above an existing MainActivity in
            // that task.
            intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.NewTask);
            Application.Context.StartActivity(intent);
        }

        public static void GoBackToMainActivity()
        {
            Intent intent = new Intent(Application.Context, typeof(MainActivity));
            intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.NewTask);
            ClearNavigationStack();
            Application.Context.StartActivity(intent);
        }

        public static void GoBackToHome()
        {
            Intent intent = new Intent(Application.Context, typeof(HomePage));
            intent.SetFlags(ActivityFlags.ClearTop | ActivityFlags.NewTask);
            ClearNavigationStack();
            Application.Context.StartActivity(intent);
        }
    }
}
