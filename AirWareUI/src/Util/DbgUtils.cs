/*
 * Opens the DbgExceptionDialog activity with the exception's message passed as an intent extra,
 * started from the given context.
 */
using System;

using Android.Content;

using AirWare.UI.Views.Dialogs;

namespace AirWare.UI.Util
{
    public class DbgUtils
    {
        public static void ShowExceptionDialog(Context context , Exception e)
        {
            var showException = new Intent(context.ApplicationContext , typeof(DbgExceptionDialog));
            showException.PutExtra(DbgExceptionDialog.MESSAGE_STRING , e.Message);
            context.StartActivity(showException);
        }
     }
}
