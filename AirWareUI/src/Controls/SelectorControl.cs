/*
 * Base class for a labelled spinner that reads its title, helper text and label from XML
 * attributes and republishes each user choice as an int stream. The constructor inflates the
 * layout given by GetLayoutId and sets the label. OnFinishInflate then fills the spinner from the
 * subclass's GetSpinnerOptions and routes its selection event to HandleItemSelected.
 * SetSelectedItem and GetSelectedItem need that step to have run first.
 */
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using System;
using System.Collections.Generic;
using System.Reactive.Linq;
using System.Reactive.Subjects;

namespace AirWare.UI.Controls
{
    public abstract class SelectorControl : LinearLayout
    {
        private AirWareSpinner _airWareSpinner;

        readonly string _spinnerTitle;
        readonly string _spinnerHelperText;
        readonly string _labelText;

        readonly Subject<int> _selectionSubject;

        protected abstract Dictionary<string, int> GetSpinnerOptions();

        /// <summary>
        /// The attributes are read and the typed array recycled before inflation. A missing helper
        /// text becomes an empty string, while a missing title or label stays null.
        /// </summary>
        protected SelectorControl(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            var attributeArray = context.ObtainStyledAttributes(attrs, Resource.Styleable.SelectorControl);
            _spinnerTitle = attributeArray.GetString(Resource.Styleable.SelectorControl_spinnerTitle);
            _spinnerHelperText = attributeArray.GetString(Resource.Styleable.SelectorControl_spinnerHelperText) ?? "";
            _labelText = attributeArray.GetString(Resource.Styleable.SelectorControl_selectorLabel);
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
               inflater.Inflate(GetLayoutId(), this as ViewGroup);

            TextView selectorLabel = FindViewById<TextView>(Resource.Id.SelectorLabel);
            selectorLabel.Text = _labelText;
        }

        /// <summary>
        /// A subclass may supply another layout, but it must still contain SelectorLabel and
        /// SelectedSpinner, since both are looked up by id.
        /// </summary>
        protected virtual int GetLayoutId()
        {
            return (Resource.Layout.SelectorControl);
        }

        /// <summary>
        /// Subscribers of GetObservable receive a value only when this base version runs.
        /// </summary>
        protected virtual void HandleItemSelected(int selectedItem)
        {
            _selectionSubject.OnNext(selectedItem);
        }

        
        private void SetupSpinner()
        {
            _airWareSpinner = FindViewById<AirWareSpinner>(Resource.Id.SelectedSpinner);
            _airWareSpinner.Title = _spinnerTitle;
            _airWareSpinner.HelperText = _spinnerHelperText;
            _airWareSpinner.SetOptions(GetSpinnerOptions(), true);
            // The selected option's int value is forwarded, not its display label.
            _airWareSpinner.ItemSelected += (sender, args) =>
            {
                HandleItemSelected(_airWareSpinner.SelectedItem.Value);
            };
        }

        /// <summary>
        /// Hides the Subject so callers can subscribe but cannot push values.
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

        /// <summary>
        /// Before the spinner has been found, reading returns false and writing is ignored.
        /// </summary>
        public override bool Enabled {
            get
            {
                return _airWareSpinner?.Enabled ?? false;
            }

            set
            {
                if (_airWareSpinner != null)
                {
                    _airWareSpinner.Enabled = value;
                }
            }
        }
    }
}
