using Android.Content;
using Android.Util;
using Android.Widget;
using Android.Views;

using System;

namespace AirWare.UI.Controls
{
	/// <summary>
	/// Raises soundButtonClick when its image button is tapped, with this control as sender and the
	/// button's click args.
	/// </summary>
	internal class AudioSoundMonitorControl : LinearLayout
	{
		ImageButton SoundButton;

		public event EventHandler soundButtonClick;

		public AudioSoundMonitorControl(Context context)
			:base(context)
		{
			InitializeViews(context);
			// HandleClickEvents - this needs to be done here as the LinearLayout.OnClickListener doesn't work, because click events on its views 
			// steal the Click event from Parent Layout
			HandleClickEvents();
		}

		/// <summary>
		/// XML attributes are ignored; all setup runs in the context-only constructor.
		/// </summary>
		public AudioSoundMonitorControl(Context context, IAttributeSet attrs)
			: this(context)
		{
		}

		void InitializeViews(Context context)
		{
			var inflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
			inflater.Inflate(Resource.Layout.AudioSoundMonitorControl, this);

			SoundButton = FindViewById<ImageButton>(Resource.Id.SoundButton);
		}

		void HandleClickEvents()
		{
			SoundButton.Click += (s, args) =>
			   {
				   this.soundButtonClick?.Invoke(this, args);
			   };
			
		}
	}
}
