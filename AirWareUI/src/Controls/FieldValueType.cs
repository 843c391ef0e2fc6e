/*
 * Field value kinds; NotSet is the zero default, GeneralText the only other.
 */
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;

namespace AirWare.UI.Controls
{
    public enum FieldValueType
    {
        NotSet,
        GeneralText,
    }
}
