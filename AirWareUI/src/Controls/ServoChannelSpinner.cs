/*
 * Spinner that lists servo channels by full name and publishes the chosen channel index as an int
 * stream. The constructor reads the title and helper text attributes, falling back to string
 * resources, and then inflates the layout. OnFinishInflate builds the options from the selected
 * model and feature flags in Globals and routes each selection to the subject. It follows the same
 * pattern as SelectorControl but uses its own layout and option list.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using IXInterface;
using IXInterface.Constants;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using AirWare.UI.Util;

namespace AirWare.UI.Controls
{
    class ServoChannelSpinner : LinearLayout
    {
        private AirWareSpinner _airWareSpinner;
        public readonly string _spinnerTitle;
        public readonly string _spinnerHelperText;

        readonly Subject<int> _selectionSubject;

        public ServoChannelSpinner(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            // Reuses the SelectorControl attribute set, so the same XML attributes configure this
            // control.
            var attributeArray = context.ObtainStyledAttributes(attrs, Resource.Styleable.SelectorControl);
            _spinnerTitle = attributeArray.GetString(Resource.Styleable.SelectorControl_spinnerTitle);
            _spinnerHelperText = attributeArray.GetString(Resource.Styleable.SelectorControl_spinnerHelperText) ?? "";

            // Empty or absent attributes fall back to resource strings, so neither text ends up
            // null.
            if (string.IsNullOrEmpty(_spinnerTitle))
            {
                _spinnerTitle = Resources.GetString(Resource.String.Channels);
            }
            if (string.IsNullOrEmpty(_spinnerHelperText))
            {
                _spinnerHelperText = Resources.GetString(Resource.String.Spinner_Helper_Text);

            }

            attributeArray.Recycle();

            _selectionSubject = new Subject<int>();

            InflateViews(context);
        }

        protected override void OnFinishInflate()
        {
            base.OnFinishInflate();

            SetupSpinner();
        }

        private void InflateViews(Context context)
        {
            LayoutInflater inflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
            inflater.Inflate(Resource.Layout.ServoChannelSpinner, this as ViewGroup);
        }

        /// <summary>
        /// Walks DEVID values from CH1 through an end id and maps each channel's full name to its
        /// zero-based index, dev minus CH1; CH1 gives 0. Channels for which ChannelUtils returns no
        /// servo are skipped.
        /// </summary>
        protected Dictionary<string, int> GetSpinnerOptions()
        {
            var options = new Dictionary<string, int>();

            byte localxplusVal = Globals.GlobalModelCache.getSelectedModel().EnableXPlusAccess;

            // The end id is 67 when X-Plus is supported and enabled on the selected model.
            // Otherwise it is 61 when more than 12 channels are displayed and 59 when not. The
            // loop bound is inclusive, so this DEVID is the last one offered.
            var endDevId = (DEVID)((Globals.Features.XPlusSupported && localxplusVal == (byte) 1) ? 67 : (AirWare.UI.Util.Utils.MaxChannelsDisplayed > 12 ? 61 : 59));

            for (var dev = DEVID.CH1; dev <= endDevId; dev++)
            {
                var chNumber = (byte)(dev - DEVID.CH1);
                var servo = ChannelUtils.GetServo(chNumber);

                if (servo == null) continue;

                var fullName = ChannelNameUtils.GetFullName(Resources, servo);

                // Dictionary keys must be unique, so when two channels share a name the first
                // keeps the entry and later ones are dropped.
                if (!options.ContainsKey(fullName)) options.Add(fullName, chNumber);
            }

            return options;
        }

        protected virtual void HandleItemSelected(int selectedItem)
        {
            _selectionSubject.OnNext(selectedItem);
        }

        private void SetupSpinner()
        {
            _airWareSpinner = FindViewById<AirWareSpinner>(Resource.Id.SelectedSpinner);
            _airWareSpinner.Title = _spinnerTitle;
            _airWareSpinner.HelperText = _spinnerHelperText;
            // Options are computed once, when inflation finishes; nothing here rebuilds them
            // afterwards.
            _airWareSpinner.SetOptions(GetSpinnerOptions(), true);
            _airWareSpinner.ItemSelected += (sender, args) =>
            {
                HandleItemSelected(_airWareSpinner.SelectedItem.Value);
            };
        }

        /// <summary>
        /// Exposes only the observable side of the subject, so callers cannot push values.
        /// </summary>
        public IObservable<int> GetObservable()
            => _selectionSubject.AsObservable();

        public void SetSelectedItem(int value)
        {
            _airWareSpinner.SetSelectedItem(value, true);
        }

        public int GetSelectedItem()
        {
            return _airWareSpinner.SelectedItem.Value;
        }
    }
}
