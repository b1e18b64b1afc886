/*
 * Reports whether this process currently has foreground importance, by filling a
 * RunningAppProcessInfo through ActivityManager.GetMyMemoryState. Any exception gives false.
 */
using System;
using Android.App;

namespace performance.Droid.Helper
{
    public class Helper
    {
        public static bool IsForeground()
        {
            try
            {
                var myProcess = new ActivityManager.RunningAppProcessInfo();
                ActivityManager.GetMyMemoryState(myProcess);
                return myProcess.Importance == global::Android.App.Importance.Foreground;
            }
            catch (Exception)
            {

            }
            return false;
        }

    }
}
