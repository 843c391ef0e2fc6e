/*
 * Factory-test view with a label and three FactoryTestButton toggles for trim positions 0, 1 and
 * 2. The buttons start disabled. SetActiveButton highlights one position and marks it checked, and
 * IsComplete reports true once every position has been checked. The label comes from the layout
 * attribute, falls back to a string resource, and is pushed into its TextView when inflation
 * finishes.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace AirWare.UI.Controls
{
	public class TrimTestControl : LinearLayout
	{
		private FactoryTestButton[] _positionToggleButtons;
		/// <summary>
		/// Maps a position index to the button id that SetActiveButton compares against; it has to
		/// list the same ids that GetTrimValueToggleButtons looks up.
		/// </summary>
		private static Dictionary<int, int> _pos2IdMap = new Dictionary<int, int>()
		{
			{0, Resource.Id.TrimValue0},
			{1, Resource.Id.TrimValue1},
			{2, Resource.Id.TrimValue2}
		};

		private string _trimLabel = "Trim";

		public string TrimLabel
		{
			get => _trimLabel;
			set
			{
				_trimLabel = value;
				_trimLabelTextView.Text = _trimLabel;
			}
		}

		public byte Index { get; set; }

		private TextView _trimLabelTextView;

		public TrimTestControl(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			InflateViews(context);
			// Runs in the constructor, before OnFinishInflate, so _trimLabel is already set when
			// FindControls copies it into the TextView.
			GetLayoutAttributes(context, attrs);
		}

		private void InflateViews(Context context)
		{
			var inflater = context.GetSystemService("layout_inflater") as LayoutInflater;
			inflater.Inflate(Resource.Layout.TrimTestControl, this);
		}

		protected override void OnFinishInflate()
		{
			FindControls();
		}

		private void FindControls()
		{
			_trimLabelTextView = FindViewById<TextView>(Resource.Id.TrimLabel);
			_trimLabelTextView.Text = _trimLabel;
			_positionToggleButtons = GetTrimValueToggleButtons();
			foreach (var button in _positionToggleButtons)
			{
				button.Enabled = false;
			}
		}

		private void GetLayoutAttributes(Context context, IAttributeSet attrs)
		{
			var attributes = context.ObtainStyledAttributes(attrs, Resource.Styleable.TrimTestControl);

			_trimLabel = attributes.GetString(Resource.Styleable.TrimTestControl_trimtLabel);
			if (string.IsNullOrEmpty(_trimLabel))
			{
				_trimLabel = Resources.GetString(Resource.String.AirWare_30549_78975);
			}
	
			attributes.Recycle();
		}

		public void SetActiveButton(int pos)
		{
			// Any position outside 0..2 falls back to 0, so SetActiveButton(7) highlights the
			// first button.
			int posToSet = pos;
			if (!_pos2IdMap.ContainsKey(pos))
			{
				posToSet = 0;
			}

			var idValue = _pos2IdMap[posToSet];
			foreach (var button in _positionToggleButtons)
			{
				var isTrue = button.Id == idValue;
				// Checked is only ever set here, never cleared, so positions visited earlier stay
				// checked while the highlight moves on; that accumulation is what IsComplete
				// counts.
				if (isTrue)
				{
					button.Checked = isTrue;
				}
				button.Highlighted = isTrue;
			}
		}
		
		public bool IsComplete()
		{
			var isComplete = true;
			foreach (var button in _positionToggleButtons)
			{
				if (!button.Checked)
				{
					isComplete = false;
					break;
				}
			}
			return isComplete;
		}

		private FactoryTestButton[] GetTrimValueToggleButtons()
		{
			return new[]
			{
				Resource.Id.TrimValue0,
				Resource.Id.TrimValue1,
				Resource.Id.TrimValue2
			}.Select(FindViewById<FactoryTestButton>).ToArray();
		}
	}
}
