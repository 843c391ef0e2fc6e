/*
 * Wraps an EditText in a LinearLayout that, when tapped, opens NumberKeyboardActivity instead of
 * editing in place, and takes the chosen number back through a local broadcast. Each instance uses
 * its own GUID as the broadcast action. It registers a receiver for that action once inflation
 * finishes, registers again on reattach if the receiver was freed, and unregisters it on detach. A
 * received value is written through Value, which floors it in Integer mode, and then
 * SelectedTextChanged is raised.
 */
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;
using System;

namespace AirWare.UI.Controls
{
	public class NumberTextEdit : LinearLayout
	{
		public class Range
		{
			public double Min { get; set; }
			public double Max { get; set; }
		}
		public enum EInputType
		{
			Decimal,
			Integer,
		}

		/// <summary>
		/// Static, so each constructed instance overwrites it; FreeResources and
		/// SetupItemChangeBroadcastReceiver reach LocalBroadcastManager through it.
		/// </summary>
		public static Context _context;

		public static readonly string INPUT_VALUE_INTENT_LABEL = "InputValue";
		public static readonly string RANGE_VALUE_INTENT_LABEL = "ValueRange";
		public static readonly string RESULT_VALUE_INTENT_LABEL = "ResultValue";
		public static readonly string INPUT_TYPE_INTENT_LABEL = "InputType";
		public static readonly string BROADCAST_ID_EXTRA_INTENT_LABEL = "BroadcastId";

		/// <summary>
		/// Used as the intent filter action, so this control's receiver only matches broadcasts
		/// sent under its own id.
		/// </summary>
		private readonly string _itemChangedBroadcastId;
		private NumberTextEditItemChangedReceiver _itemChangedReceiver;

		private EditText _editText;
		public EventHandler TextChanged;

		public event EventHandler SelectedTextChanged;
		public event EventHandler OnSelectedTextClick;

		public string Text => _editText.Text;

		public float Value
		{
			get
			{
				float result;
				try
				{
					// Parses with the default locale's number format, so the decimal separator
					// follows the device locale; a failed parse, such as on empty text, is caught
					// and yields 0. In Integer mode the result is floored, e.g. 3.7 gives 3 and
					// -2.5 gives -3.
					result = Java.Text.NumberFormat.Instance.Parse(_editText.Text).FloatValue();
					if (InputType == EInputType.Integer)
					{
						result = (float)Math.Floor(result);
					}
				}
				catch (Exception)
				{
					result = 0;
				}
				return result;
			}
			set
			{
				var newVal = value;
				if (InputType == EInputType.Integer)
				{
					newVal = (float)Math.Floor(newVal);
				}
				// Flooring before formatting keeps Integer mode from showing fractional digits.
				_editText.Text = Java.Text.NumberFormat.Instance.Format(newVal);
			}
		}

		public EInputType InputType { get; set; }

		private Range _range;

		/// <summary>
		/// The range is stored only; it is not enforced here but is serialized to JSON and passed
		/// to the keyboard activity on each click.
		/// </summary>
		public void SetRange(double min, double max)
		{
			_range = new Range
			{
				Min = min,
				Max = max
			};
		}

		public NumberTextEdit(Context ctx, IAttributeSet attrs)
			: base(ctx, attrs)
		{
			_context = ctx;
			_itemChangedBroadcastId = Guid.NewGuid().ToString();
			LayoutInflater inflater = (LayoutInflater)ctx.GetSystemService(Context.LayoutInflaterService);

			inflater.Inflate(Resource.Layout.NumberTextEdit, this);

			_editText = FindViewById<EditText>(Resource.Id.nteEditText);
		}

		/// <summary>
		/// Setup happens here rather than in the constructor; OnAttachedToWindow then sees a
		/// non-null receiver and skips a second registration.
		/// </summary>
		protected override void OnFinishInflate()
		{
			RegisterEventHandlers();
			SetupItemChangeBroadcastReceiver();
		}

		private void RegisterEventHandlers()
		{
			_editText.Click += (object sender, EventArgs args) =>
			{
				// The extras carry the id to broadcast the result under, the current Value,
				// InputType as its int value, and the range as JSON only when SetRange was called.
				var intent = new Intent(Context, typeof(UI.Views.NumberKeyboardActivity));
				intent.PutExtra(BROADCAST_ID_EXTRA_INTENT_LABEL, _itemChangedBroadcastId);
				intent.PutExtra(INPUT_VALUE_INTENT_LABEL, Value);
				intent.PutExtra(INPUT_TYPE_INTENT_LABEL, (int)InputType);
				if (_range != null)
				{
					intent.PutExtra(RANGE_VALUE_INTENT_LABEL, JsonConvert.SerializeObject(_range));
				}
				// Started from the tracked current activity rather than from this view's own
				// context.
				BaseClass.AirWareActivityManager.CurrentActivity.StartActivity(intent);
				OnSelectedTextClick?.Invoke(this, EventArgs.Empty);
			};
			_editText.TextChanged += (s, e) =>
			{ 
				TextChanged?.Invoke(this, e);
			};
		}

		protected override void OnAttachedToWindow()
		{
			base.OnAttachedToWindow();
			// Registers again only after FreeResources cleared the receiver, e.g. when the view is
			// detached and then attached again.
			if (_itemChangedReceiver == null)
			{
				SetupItemChangeBroadcastReceiver();
			}
		}

		protected override void OnDetachedFromWindow()
		{
			FreeResources();
			base.OnDetachedFromWindow();
		}
		/// <summary>
		/// Calling this again does nothing, because the field is nulled after unregistering.
		/// </summary>
		public void FreeResources()
		{
			if (_itemChangedReceiver != null)
			{
				AndroidX.LocalBroadcastManager.Content.LocalBroadcastManager.GetInstance(_context).UnregisterReceiver(_itemChangedReceiver);
			}
			_itemChangedReceiver = null;
		}

		private void SetupItemChangeBroadcastReceiver()
		{
			_itemChangedReceiver = new NumberTextEditItemChangedReceiver(SetSelectedItemAndClose);
			var filter = new IntentFilter(_itemChangedBroadcastId);
			AndroidX.LocalBroadcastManager.Content.LocalBroadcastManager.GetInstance(_context).RegisterReceiver(_itemChangedReceiver, filter);
		}

		private void SetSelectedItemAndClose(float input)
		{
			var activity = BaseClass.AirWareActivityManager.CurrentActivity;
			// Finishes the keyboard only when it is still the current activity, then applies the
			// value and notifies listeners.
			if (activity.GetType() == typeof(UI.Views.NumberKeyboardActivity))
			{
				activity.Finish();
			}
			Value = input;
			SelectedTextChanged?.Invoke(this, EventArgs.Empty);
		}

		private class NumberTextEditItemChangedReceiver : BroadcastReceiver
		{
			private Action<float> _callback;
			public NumberTextEditItemChangedReceiver(Action<float> callback)
			{
				_callback = callback;
			}
			public override void OnReceive(Context context, Intent intent)
			{
				// Intents without the result extra are ignored and no callback runs, so the 0
				// default is never passed on.
				if (intent.HasExtra(RESULT_VALUE_INTENT_LABEL))
				{
					var value = intent.GetFloatExtra(RESULT_VALUE_INTENT_LABEL, 0);
					_callback(value);
				}
			}
		}
	}
}
