/*
 * Base class for full-screen dialog-style activities whose text and buttons come from a
 * DialogConfiguration supplied by a subclass. OnCreate sets up the layout and then calls
 * SetupDialogFromConfiguration, which a subclass may call again to swap in different content.
 * Attached handlers are kept in dictionaries keyed by button resource id. Each re-setup detaches
 * the previous handler before adding a new one, so one tap never runs old and new actions
 * together. The right button is either a plain click button or a long-press button with an icon
 * and a warning text.
 */
using Android.App;
using Android.Content.PM;
using Android.Content;
using AndroidX.Core.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Widget;
using Android.OS;
using AirWare.UI.BaseClass;
using AirWare.UI.Util;
using System;
using System.Collections.Generic;
using Android.Views;

namespace AirWare.UI.Views.Dialogs
{
	[Activity(Exported = false, ScreenOrientation = ScreenOrientation.Landscape, Theme = "@android:style/Theme.Dialog")]
	public abstract class DialogActivity : AirWareActivity
	{
		/// <summary>
		/// Holds the click handler currently attached to each button, so a later setup can detach
		/// it.
		/// </summary>
		private Dictionary<int, EventHandler> ButtonClickHandlers;

		/// <summary>
		/// Same as ButtonClickHandlers, but for the long-press right button.
		/// </summary>
		private Dictionary<int, EventHandler<View.LongClickEventArgs>> ButtonLongClickHandlers;

		private TextView longPressWarningTextView;

		/// <summary>
		/// Called on every setup, so it may return different content each time.
		/// </summary>
		protected abstract DialogConfiguration GetDialogConfiguration();

		protected override int DesiredBkgColor()
		{
			// Any theme other than Light gets the dark border.
			return Globals.Theme != AppTheme.Light ? Resource.Drawable.dialog_border_gray_dark : Resource.Drawable.dialog_border_gray;
		}

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			if (!Globals.IsSplashStarted)
			{
				return;
			}

			// Created before the first setup because the Setup methods read and update them.
			ButtonClickHandlers = new Dictionary<int, EventHandler>();
			ButtonLongClickHandlers = new Dictionary<int, EventHandler<View.LongClickEventArgs>>();

			// Must come before SetContentView; Android rejects window feature requests once
			// content has been added.
			RequestWindowFeature(WindowFeatures.NoTitle);
			SetContentView(Resource.Layout.DialogActivity);

			// Stretches the window to the full screen despite the dialog theme.
			Window.SetLayout(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);

			longPressWarningTextView = FindViewById<TextView>(Resource.Id.longPressWarningTextView);
			SetupDialogFromConfiguration();
		}

		protected void SetupDialogFromConfiguration()
		{
			var configuration = GetDialogConfiguration();

			var titleTextView = FindViewById<TextView>(Resource.Id.DialogTitle);
			titleTextView.Text = configuration.TitleText;

			var subtitleTextView = FindViewById<TextView>(Resource.Id.DialogSubtitle);
			subtitleTextView.Text = configuration.SubtitleText;

			var messageTextView = FindViewById<TextView>(Resource.Id.DialogMessage);
			messageTextView.Text = configuration.MessageText;

			longPressWarningTextView.Text = configuration.LongPressWarningText;

			SetupButton(Resource.Id.DialogButtonLeft, configuration.LeftButtonConfig);

			// In long-press mode the right button responds only to long press, and the warning
			// text is shown.
			if (configuration.IsLongClickEnable)
			{
				longPressWarningTextView.Visibility = ViewStates.Visible;
				SetupRightButtonForLongClick(Resource.Id.DialogButtonRight, Resource.Id.textDialogButtonRight, configuration);
			}
			else
			{
				longPressWarningTextView.Visibility = ViewStates.Gone;
				SetupButton(Resource.Id.DialogButtonRight, Resource.Id.textDialogButtonRight, configuration.RightButtonConfig);
			}

			var buttonsDivider = FindViewById<View>(Resource.Id.DialogButtonDivider);
			// Runs after both buttons are set up because it reads their visibility. The divider
			// shows only when both buttons are visible.
			buttonsDivider.Visibility = ShouldHideDivider() ? ViewStates.Gone : ViewStates.Visible;
		}

		/// <summary>
		/// Removes any plain click handler and its dictionary entry, so a short tap does nothing.
		/// Then replaces any earlier long-press handler with one that runs the right button's
		/// action.
		/// </summary>
		private void SetupRightButtonForLongClick(int buttonResourceId, int textViewResourceId, DialogConfiguration configuration)
		{
			var rightButton = FindViewById<FrameLayout>(buttonResourceId);
			var rightButtonTextView = FindViewById<TextView>(textViewResourceId);
			rightButtonTextView.Text = configuration.RightButtonConfig.Text;

			// Resize long press icon
			Drawable dr = Resources.GetDrawable(Resource.Drawable.long_press_icon_lg);
			// Assumes the icon resource loads as a BitmapDrawable; it is rescaled to 60 by 60
			// pixels and placed after the text.
			var iconBitmap = ((BitmapDrawable)dr).Bitmap;
			var newDrawable = new BitmapDrawable(Resources, Bitmap.CreateScaledBitmap(iconBitmap, 60, 60, true));
			rightButtonTextView.SetCompoundDrawablesWithIntrinsicBounds(null, null, newDrawable, null);

			if (ButtonClickHandlers.ContainsKey(buttonResourceId))
			{
				rightButton.Click -= ButtonClickHandlers[buttonResourceId];
				ButtonClickHandlers.Remove(buttonResourceId);
			}

			if (ButtonLongClickHandlers.ContainsKey(buttonResourceId))
			{
				rightButton.LongClick -= ButtonLongClickHandlers[buttonResourceId];
			}

			ButtonLongClickHandlers[buttonResourceId] = (sender, args) => configuration.RightButtonConfig.Action.Invoke();
			rightButton.LongClick += ButtonLongClickHandlers[buttonResourceId];

			// A null or empty label hides the button, which also hides the divider.
			rightButton.Visibility = string.IsNullOrEmpty(rightButtonTextView.Text) ? ViewStates.Gone : ViewStates.Visible;
			int buttonBackgroundColor = Globals.Theme == AppTheme.Light ? Resource.Color.White : Resource.Color.ButtonDarkBkg;
			int buttonTextColor = Globals.Theme == AppTheme.Light ? Resource.Color.BurntOrange : Resource.Color.PumpkinOrange;
			rightButton.SetBackgroundResource(buttonBackgroundColor);
			rightButtonTextView.SetTextColor(new Color(ContextCompat.GetColor(this, buttonTextColor)));
		}

		/// <summary>
		/// Used for the left button, which is a Button holding its own text.
		/// </summary>
		private void SetupButton(int buttonResourceId, DialogConfiguration.ButtonConfig configuration)
		{
			var button = FindViewById<Button>(buttonResourceId);
			button.Text = configuration.Text;

			if (ButtonClickHandlers.ContainsKey(buttonResourceId))
			{
				button.Click -= ButtonClickHandlers[buttonResourceId];
			}

			ButtonClickHandlers[buttonResourceId] = (sender, args) => configuration.Action();
			button.Click += ButtonClickHandlers[buttonResourceId];

			button.Visibility = string.IsNullOrEmpty(button.Text) ? ViewStates.Gone : ViewStates.Visible;
			int buttonBackgroundColor = Globals.Theme == AppTheme.Light ? Resource.Color.White : Resource.Color.ButtonDarkBkg;
			button.SetBackgroundResource(buttonBackgroundColor);
		}

		/// <summary>
		/// Used for the right button in plain mode, which is a FrameLayout with a separate TextView
		/// for its label.
		/// </summary>
		private void SetupButton(int buttonResourceId, int textViewResourceId, DialogConfiguration.ButtonConfig configuration)
		{
			var button = FindViewById<FrameLayout>(buttonResourceId);
			var textView = FindViewById<TextView>(textViewResourceId);
			textView.Text = configuration.Text;

			if (ButtonClickHandlers.ContainsKey(buttonResourceId))
			{
				button.Click -= ButtonClickHandlers[buttonResourceId];
			}

			ButtonClickHandlers[buttonResourceId] = (sender, args) => configuration.Action();
			button.Click += ButtonClickHandlers[buttonResourceId];

			button.Visibility = string.IsNullOrEmpty(textView.Text) ? ViewStates.Gone : ViewStates.Visible;
			int buttonBackgroundColor = Globals.Theme == AppTheme.Light ? Resource.Color.White : Resource.Color.ButtonDarkBkg;
			int buttonTextColor = Globals.Theme == AppTheme.Light ? Resource.Color.BurntOrange : Resource.Color.PumpkinOrange;
			button.SetBackgroundResource(buttonBackgroundColor);
			textView.SetTextColor(new Color(ContextCompat.GetColor(this, buttonTextColor)));
		}

		private bool ShouldHideDivider()
		{
			Button buttonLeft = FindViewById<Button>(Resource.Id.DialogButtonLeft);
			FrameLayout buttonRight = FindViewById<FrameLayout>(Resource.Id.DialogButtonRight);
			return buttonLeft.Visibility == ViewStates.Gone || buttonRight.Visibility == ViewStates.Gone;
		}
	}
}
