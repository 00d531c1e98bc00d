/*
 * Static helpers used by activities: view-tree queries and filters, dp-to-pixel conversion,
 * showing and hiding the keyboard, color conversion, scrolling to a child view, and a profile
 * picture cache. The picture is downloaded as bytes, stored as profile{userId}.jpg in the Personal
 * folder, and looked up later by that path. The cache helpers return null or an empty string
 * instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Util;
using Android.OS;
using Android.Widget;
using Android.Graphics;
using Android.Views.InputMethods;

using Cirrious.CrossCore;
using Cirrious.CrossCore.UI;
using ObvaTec.Common.ViewModels;
using System.Net.Http;
using ObvaTec.Common.Services;
using Environment = System.Environment;

namespace ObvaTec.Droid.Utils
{
    public static class UIUtils
    {
        /// <summary>
        /// Returns only direct children. A view that is not a ViewGroup yields a list holding just
        /// itself, and an empty ViewGroup yields an empty list.
        /// </summary>
        public static List<View> GetChildrenViews(this View parentView)
        {
            var childrenView = new List<View>();

            if (parentView is ViewGroup)
            {
                var parentViewGroup = (ViewGroup)parentView;

                for (int i = 0; i < parentViewGroup.ChildCount; i++)
                {
                    var childView = parentViewGroup.GetChildAt(i);
                    childrenView.Add(childView);
                }
            }
            else
                childrenView.Add(parentView);

            return childrenView;
        }


        /// <summary>
        /// Recurses depth-first and adds a child group's descendants before the group itself, so
        /// leaves come first. A non-ViewGroup root yields just itself; otherwise the root is never
        /// included.
        /// </summary>
        public static List<View> GetDeepChildrenViews(this View parentView)
        {
            var childrenView = new List<View>();

            if (parentView is ViewGroup)
            {
                var parentViewGroup = (ViewGroup)parentView;

                for (int i = 0; i < parentViewGroup.ChildCount; i++)
                {
                    var childView = parentViewGroup.GetChildAt(i);

                    if (childView is ViewGroup)
                        childrenView.AddRange(childView.GetDeepChildrenViews());

                    childrenView.Add(childView);
                }
            }
            else
                childrenView.Add(parentView);

            return childrenView;
        }

        public static int ConvertDPToPixels(Context context, int dps)
        {
            var scale = context.Resources.DisplayMetrics.Density;
            // Adding 0.5 before truncating rounds to nearest for positive values: 3 dp at density
            // 1.5 gives 4.5 + 0.5 = 5 pixels.
            return (int)((dps * scale) + 0.5f);
        }

        public static List<T> GetTypeView<T>(this List<View> views) where T : View
        {
            var newViews = new List<T>();

            foreach (var view in views)
            {
                if (view is T)
                    newViews.Add((T)view);
            }

            return newViews;
        }

        public static T GetViewById<T>(this List<View> views, int id) where T : View
        {
            // Returns null when no view has the id, and throws InvalidCastException when the first
            // view with that id is not a T.
            return (T)views.FirstOrDefault(x => x.Id == id);
        }

        /// <summary>
        /// Hides the KeyBoard
        /// </summary>
        /// <param name="activity">Activity.</param>
        /// <param name="windowToken">Window token.</param>
        public static void HideKeyBoard(Activity activity, IBinder windowToken)
        {
            var inputMethodManager = (InputMethodManager)activity.GetSystemService(Context.InputMethodService);
            inputMethodManager.HideSoftInputFromWindow(windowToken, 0);
        }

        /// <summary>
        /// Shows the KeyBoard
        /// </summary>
        /// <param name="activity">Activity</param>
        /// <param name="viewSelected">view that is selected</param>
        public static void ShowKeyBoard(Activity activity, View viewSelected)
        {
            var inputMethodManager = (InputMethodManager)activity.GetSystemService(Context.InputMethodService);
            inputMethodManager.ShowSoftInput(viewSelected, ShowFlags.Forced);
        }

        /// <summary>
        /// Converts to an Android color.
        /// </summary>
        /// <returns>The android color.</returns>
        /// <param name="color">Color.</param>
        public static Android.Graphics.Color ToAndroidColor(this MvxColor color)
        {
            return new Android.Graphics.Color(color.R, color.G, color.B, color.A);
        }

        public static void ScrollTo(this ScrollView scrollView, View toScrollTo, int increment = 0)
        {
            Rect rect = new Rect();
            // The top of the child's rect in the scroll view's coordinates plus increment becomes
            // the vertical scroll position, and its left edge becomes the horizontal one.
            toScrollTo.GetDrawingRect(rect);
            scrollView.OffsetDescendantRectToMyCoords(toScrollTo, rect);
            scrollView.ScrollTo(rect.Left, rect.Top + increment);
        }

        public static void SmoothScrollTo(this ScrollView scrollView, View toScrollTo, int increment = 0)
        {
            Rect rect = new Rect();
            toScrollTo.GetDrawingRect(rect);
            scrollView.OffsetDescendantRectToMyCoords(toScrollTo, rect);
            scrollView.SmoothScrollTo(rect.Left, rect.Top + increment);
        }

        public static async Task<byte[]> DownloadProfileImage(string url)
        {
            try
            {
                // A new HttpClient is created on each call. Any failure, including a bad url, is
                // logged and null is returned.
                using (var client = new HttpClient())
                {
                    return await client.GetByteArrayAsync(url);
                }
            }
            catch (Exception ex)
            {
                Mvx.Error(ex.ToString());
            }
            return null;
        }

        public static string GetUserProfileImage(int userId)
        {
            try
            {
                // For userId 42 this is "<Personal>/profile42.jpg", the same path that
                // SaveUserProfileImage writes.
                var profileLocation = string.Format("{0}/profile{1}.jpg", Environment.GetFolderPath(Environment.SpecialFolder.Personal), userId);
                if (File.Exists(profileLocation))
                {
                    return profileLocation;
                }
            }
            catch (Exception ex)
            {
                Mvx.Error(ex.ToString());
            }
            
            // An empty string means no cached image; BaseActivity tests for it with
            // string.IsNullOrEmpty.
            return "";
        }

        public static string SaveUserProfileImage(int userId, byte[] imgBytes)
        {
            try
            {
                var profileLocation = string.Format("{0}/profile{1}.jpg", Environment.GetFolderPath(Environment.SpecialFolder.Personal), userId);
                if (File.Exists(profileLocation))
                {
                    // Deleting and then writing replaces the old picture. Null bytes make
                    // WriteAllBytes throw, and the catch then returns "".
                    File.Delete(profileLocation);
                }

                File.WriteAllBytes(profileLocation, imgBytes);
                return profileLocation;
            }
            catch (Exception ex)
            {
                Mvx.Error(ex.ToString());
            }

            return "";
        }
    }
}
