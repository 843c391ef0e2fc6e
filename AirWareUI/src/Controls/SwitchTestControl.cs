/*
 * A factory-test row view that inflates its own layout, reads its styled attributes, and then, in
 * OnFinishInflate, finds a label, six position buttons and two touch buttons. Callers first choose
 * how many positions to show with SetNumPositions. They then pass each reported position index to
 * SetActiveButton or SetActiveTouch, which map the index to a view id through the static
 * dictionaries. IsComplete then says whether every visible button has been checked at least once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace AirWare.UI.Controls
{
    /// <summary>
    /// Factory-test row that shows up to six switch positions and two touch states. Checked buttons
    /// mark positions that have been reached during the test.
    /// </summary>
    public class SwitchTestControl : LinearLayout
    {
        private string _switchLabel = "Switch";
        private FactoryTestButton[] _positionToggleButtons;
        private FactoryTestButton[] _touchToggleButtons;
        private TextView _switchLabelTextView;
        protected bool _showTouch;
        private LinearLayout _touchLayout;

        public string SwitchLabel
        {
            get
            {
                return _switchLabel;
            }

            set
            {
                _switchLabel = value;
                // Needs the text view found in FindControls; before OnFinishInflate has run,
                // _switchLabelTextView is still null.
                _switchLabelTextView.Text = _switchLabel;
            }
        }

        public IXInterface.Constants.DEVID DevId { get; set; }

        public IXInterface.Constants.DEVID TouchId { get; set; }
        
        public SwitchTestControl(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {

            // Inflating comes before reading attributes, but FindControls runs later in
            // OnFinishInflate, so it already sees _switchLabel and _showTouch from the XML.
            InflateViews(context);
            GetLayoutAttributes(context, attrs);
        }

        private void InflateViews(Context context)
        {
            LayoutInflater inflator =
                (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
            inflator.Inflate(Resource.Layout.SwitchTestControl, this);
        }

        protected override void OnFinishInflate()
        {
            FindControls();
        }

        private void FindControls()
        {
            _switchLabelTextView = FindViewById<TextView>(Resource.Id.SwitchLabel);
            _switchLabelTextView.Text = _switchLabel;
            _positionToggleButtons = GetFactoryTestButtons();
            _touchToggleButtons = GetFactoryTouchButtons();

            // Buttons are disabled here, so their checked and highlighted state is driven from
            // code by SetActiveButton and SetActiveTouch.
            foreach (var t in _positionToggleButtons)
            {
                t.Enabled = false;
            }

            foreach (var t in _touchToggleButtons)
            {
                t.Enabled = false;
            }

            _touchLayout = FindViewById<LinearLayout>(Resource.Id.touchLayout);
            // With the touch row gone, IsComplete ignores both touch buttons.
            _touchLayout.Visibility = (_showTouch) ? ViewStates.Visible : ViewStates.Gone;
        }


        private void GetLayoutAttributes(Context context, IAttributeSet attrs)
        {
            TypedArray a = context.ObtainStyledAttributes(attrs, Resource.Styleable.SwitchTestControl);
            _switchLabel = a.GetString(Resource.Styleable.SwitchTestControl_swtLabel);
            if (string.IsNullOrEmpty(_switchLabel))
            {
                // A missing or empty label attribute falls back to the same text as the field's
                // initial value.
                _switchLabel = "Switch";
            }

            // The touch row is hidden unless the layout sets showTouch to true.
            _showTouch = a.GetBoolean(Resource.Styleable.SwitchTestControl_showTouch, false);
            a.Recycle();
        }

        public void SetActiveButton(int pos)
        {
            int validPos = pos;
            // An unknown position falls back to slot 0.
            if (!_pos2IdMap.ContainsKey(pos))
            {
                validPos = 0;
            }

            // Example: pos 7 is not a key, so validPos becomes 0 and the SwitchValue0 button is
            // checked and highlighted.
            int id = _pos2IdMap[validPos];

            foreach (var button in _positionToggleButtons)
            {
                var isThis = (button.Id == id);
                if (isThis)
                {
                    // Checked is only ever set to true here, so reached positions stay checked
                    // while the highlight moves on to the current one.
                    button.Checked = isThis; //disables user input
                }

                // Highlighted is reset on every button in each call, so at most one position is
                // highlighted at a time.
                button.Highlighted = isThis; //highlight the text
            }
        }

        public void SetActiveTouch(int pos)
        {
           

            int validPos = pos;
            // Same fallback as for positions: pos 2 is not a key, so the TouchValue0 button is
            // marked.
            if (!_touchPos2IdMap.ContainsKey(pos))
            {
                validPos = 0;
            }

            int id = _touchPos2IdMap[validPos];

            foreach (var button in _touchToggleButtons)
            {
                var isThis = (button.Id == id);
                if (isThis)
                {
                    button.Checked = isThis; //disables user input
                }

                button.Highlighted = isThis; //highlight the text
            }
        }

        /// <summary>
        /// The test is complete once every visible position button and every visible touch button
        /// has been checked.
        /// </summary>
        public bool IsComplete()
        {
            // Starts true, so a row whose buttons are all hidden counts as complete.
            var isComplete = true;

            foreach (var button in _positionToggleButtons)
            {
                if (((LinearLayout) button).Visibility == ViewStates.Visible) //only look at the visible buttons
                {
                    if (button.Checked == false)
                    {
                        isComplete = false;
                        // The break only ends this loop; the touch loop still runs, but it can
                        // only turn the result to false.
                        break;
                    }
                }
            }

            foreach (var button in _touchToggleButtons)
            {
                // A touch button counts only when the whole touch row and the button itself are
                // visible.
                if (_touchLayout.Visibility == ViewStates.Visible && ((LinearLayout)button).Visibility == ViewStates.Visible) //only look at the visible buttons
                {
                    if (button.Checked == false)
                    {
                        isComplete = false;
                        break;
                    }
                }
            }
            return isComplete;
        }

        /// <summary>
        /// Shows buttons 0 to numPos-1 and hides the rest. numPos must be between 0 and 6, because
        /// _pos2IdMap has no key above 5.
        /// </summary>
        public void SetNumPositions(int numPos)
        {
            // Example: numPos = 3 gives the ids of SwitchValue0 to SwitchValue2, so buttons 3 to 5
            // are set to Gone. numPos = 0 hides all six buttons.
            var includedIds = new int[numPos];
            for (var i = 0; i < numPos; ++i)
            {
                includedIds[i] = _pos2IdMap[i];
            }
            foreach (var button in _positionToggleButtons)
            {
                if (includedIds.Contains(button.Id))
                {
                    button.Visibility = ViewStates.Visible;
                }
                else
                {
                    button.Visibility = ViewStates.Gone;
                }
            }
        }


        private FactoryTestButton[] GetFactoryTestButtons()
        {
            var resIds = new[]
            {
               Resource.Id.SwitchValue0, 
               Resource.Id.SwitchValue1,
               Resource.Id.SwitchValue2,
               Resource.Id.SwitchValue3,
               Resource.Id.SwitchValue4,
               Resource.Id.SwitchValue5
            };

            // The array order matches the keys of _pos2IdMap, so index i here is position i.
            return resIds.Select(FindViewById<FactoryTestButton>).ToArray();
        }

        private FactoryTestButton[] GetFactoryTouchButtons()
        {
            var resIds = new[]
            {
               Resource.Id.TouchValue0,
               Resource.Id.TouchValue1
            };
           
            return resIds.Select(FindViewById<FactoryTestButton>).ToArray();
        }

        /// <summary>
        /// Position index to button view id. It must match the array order in
        /// GetFactoryTestButtons.
        /// </summary>
        private static Dictionary<int, int> _pos2IdMap = new Dictionary<int, int>()
        {
            {0, Resource.Id.SwitchValue0},
            {1, Resource.Id.SwitchValue1},
            {2, Resource.Id.SwitchValue2},
            {3, Resource.Id.SwitchValue3},
            {4, Resource.Id.SwitchValue4},
            {5, Resource.Id.SwitchValue5},
        };
        /// <summary>
        /// Touch index to button view id. It must match the array order in GetFactoryTouchButtons.
        /// </summary>
        private static Dictionary<int, int> _touchPos2IdMap = new Dictionary<int, int>()
        {
            {0, Resource.Id.TouchValue0},
            {1, Resource.Id.TouchValue1},
        };


    }
}
