/*
 * Edits one gyro entry held in Globals.CPCache.Acro: its name, short name, type (heading or pitch)
 * and gain source. OnCreateView reads the instance id from the arguments, loads the model, finds
 * the controls, fills the spinner options and copies the model into the controls. Each user edit
 * writes into the model and stores it back with SetGyro at index id minus one. A type change also
 * flattens the authority curves. OnResume reloads the model and the UI, so changes made by the
 * curve activity show up here.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using AirWare.UI.BaseClass;
using AirWare.UI.Controls;
using IXInterface.Constants;
using IXInterface.Model;
using Shared;
using System;
using System.Collections.Generic;
using System.Linq;

namespace AirWare.UI.Views
{
    [Activity(Exported = false, ScreenOrientation = Android.Content.PM.ScreenOrientation.Landscape)]
    
    class GyroFragment : AirWareFragment
    {
        /// <summary>
        /// The instance id is one-based: the default 1 addresses cache index 0, and id 3 addresses
        /// index 2.
        /// </summary>
        public int _gyroInstanceId = 1;
        private EditTextWithIcon _nameEditText;
        private EditTextWithIcon _shortNameEditText;
        private AirWareSpinner _typeSpinner;
        private AirWareSpinner _gainSpinner;
        private Button _curveButton;


        IGyroAcro _viewModel;
        private Intent intent;

        #region View Management
        /// <summary>
        /// Set while UpdateUI pushes model values into the controls, so the change handlers ignore
        /// those changes and do not save or reset the curve.
        /// </summary>
        bool IsUIUpdating;
        #endregion

        #region Constants
        /// <summary>
        /// The same key is used for the fragment's argument bundle and for the intent extra passed
        /// to GyroCurveActivity.
        /// </summary>
        public static readonly string ITEM_CHANGE_BROADCAST_ID_EXTRA_INTENT_LABEL = "indexID";
        #endregion

        #region Local Data
        /// <summary>
        /// Each map goes from display string to numeric value, so two options with the same label
        /// would make the initializer throw.
        /// </summary>
        Dictionary<string, int> _typeOptions;
        Dictionary<string, int> _gainOptions;
        #endregion

        public GyroFragment()
        {
        }

        /// <summary>
        /// The id is also stored in Arguments, so a fragment that Android recreates through the
        /// parameterless constructor still gets it back in OnCreateView.
        /// </summary>
        public GyroFragment(int pos)
        {
            _gyroInstanceId = pos;
            var args = new Bundle();
            args.PutInt(ITEM_CHANGE_BROADCAST_ID_EXTRA_INTENT_LABEL, pos);
            Arguments = args;
        }

        #region Fragment Callbacks
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var gyroView = inflater.Inflate(Resource.Layout.GyroFragment, null);

            if (Arguments != null)
            {
                // If the key is absent, the current field value (1 by default) is kept.
                _gyroInstanceId = Arguments.GetInt(ITEM_CHANGE_BROADCAST_ID_EXTRA_INTENT_LABEL, _gyroInstanceId);
            }
            // The model must be loaded before FindControls, because FindControls calls UpdateUI,
            // which reads _viewModel.
            GetModel();
            FindControls(gyroView);
            RegisterEventHandlers(gyroView);

            UpdateBkgColorForTheme(gyroView, Resource.Id.GyroFragRootLayout);

            return gyroView;
        }

        private void FindControls(View view)
        {
            _curveButton = view.FindViewById<Button>(Resource.Id.gyroCurveButton);
            _nameEditText = view.FindViewById<EditTextWithIcon>(Resource.Id.gyroNameEditText);
            _shortNameEditText = view.FindViewById<EditTextWithIcon>(Resource.Id.gyroShortNameEditText);
            _typeSpinner = view.FindViewById<AirWareSpinner>(Resource.Id.typeAirWareSpinner);
            _gainSpinner = view.FindViewById<AirWareSpinner>(Resource.Id.gainAirWareSpinner);

            InitializeUI();
            UpdateUI();
        }

        private void InitializeUI()
        {
            // The full name is capped at 15 characters and the short name at 3.
            _nameEditText.SetMaxLength(15);
            _shortNameEditText.SetMaxLength(3);


            _typeOptions = new Dictionary<string, int>
            {
                { Resources.GetString(Resource.String.AirWare_22565_29877), (int)GyroType.Heading},
                { Resources.GetString(Resource.String.AirWare_22566_29882), (int)GyroType.Pitch}
            };

            _typeSpinner.SetOptions(_typeOptions, true);

            _gainOptions = new Dictionary<string, int>
            {
                { Resources.GetString(Resource.String.AirWare_16853_13370), (int)DEVID.off},
                { Resources.GetString(Resource.String.AirWare_15471_11124), (int)DEVID.GAIN1},
                { Resources.GetString(Resource.String.AirWare_18072_53691), (int)DEVID.GAIN2},
                { Resources.GetString(Resource.String.AirWare_18072_53692), (int)DEVID.GAIN3},
                { Resources.GetString(Resource.String.AirWare_22076_53731), (int)DEVID.Aux1},
                { Resources.GetString(Resource.String.AirWare_22077_53736), (int)DEVID.Aux2},
            };
            // Aux3 and Aux4 are offered only when the feature set lists them as available inputs.
            if (Globals.Features.AvailableInputs.Contains(DEVID.Aux3))
            {
                _gainOptions.Add(Resources.GetString(Resource.String.AirWare_22076_53732), (int)DEVID.Aux3);
            }
            if (Globals.Features.AvailableInputs.Contains(DEVID.Aux4))
            {
                _gainOptions.Add(Resources.GetString(Resource.String.AirWare_22076_53733), (int)DEVID.Aux4);
            }
            _gainSpinner.SetOptions(_gainOptions, true);
        }

        private void UpdateUI()
        {

            IsUIUpdating = true;
            _nameEditText.EditText.Text = _viewModel.MixName;
            _shortNameEditText.EditText.Text = _viewModel.ChanName;

            // When the stored type is not one of the offered values, 0 is passed instead of the
            // stored value.
            if (!_typeOptions.ContainsValue((int)_viewModel.GyroType))//safeguard against a bad gyroType (when gyrolist is empty)
            {
                _typeSpinner.SetSelectedItem(0, true);
            }
            else
            {
                _typeSpinner.SetSelectedItem((int)_viewModel.GyroType, true);
            }
            // The same fallback applies to a gain id that is not among the offered options, such
            // as Aux3 on hardware without it.
            if (!_gainOptions.ContainsValue((int)(_viewModel.GainId)))//safeguard against a bad gainID 
            {
                _gainSpinner.SetSelectedItem(0, true); 
            }
            else
            {
                _gainSpinner.SetSelectedItem((int)(_viewModel.GainId), true); 
            }
            IsUIUpdating = false;
        }

        private void RegisterEventHandlers(View view)
        {
            // Commits only on Done or ImeNull. Other actions leave Handled false so normal
            // handling continues. On commit, the model is saved and the soft keyboard is hidden.
            _nameEditText.TextDone += (sender, args) =>
            {
                if (!IsUIUpdating)
                {
                    args.Handled = false;
                    if (args.ActionId == Android.Views.InputMethods.ImeAction.Done ||
                        args.ActionId == Android.Views.InputMethods.ImeAction.ImeNull)
                    {
                        _viewModel.MixName = _nameEditText.EditText.Text;
                        SaveModel();
                        // commit
                        args.Handled = true;
                        var textView = (TextView)sender;
                        var inputMethodManager = (Android.Views.InputMethods.InputMethodManager)textView.Context.GetSystemService(Context.InputMethodService);
                        inputMethodManager.HideSoftInputFromWindow(textView.WindowToken, 0);
                    }
                }
            };

            // Same commit flow as the full name, but it writes ChanName.
            _shortNameEditText.TextDone += (sender, args) =>
            {
                if (!IsUIUpdating)
                {
                    args.Handled = false;
                    if (args.ActionId == Android.Views.InputMethods.ImeAction.Done ||
                        args.ActionId == Android.Views.InputMethods.ImeAction.ImeNull)
                    {
                        _viewModel.ChanName = _shortNameEditText.EditText.Text;
                        SaveModel();
                        // commit
                        args.Handled = true;
                        var textView = (TextView)sender;
                        var inputMethodManager = (Android.Views.InputMethods.InputMethodManager)textView.Context.GetSystemService(Context.InputMethodService);
                        inputMethodManager.HideSoftInputFromWindow(textView.WindowToken, 0);
                    }
                }
            };

            _curveButton.Click += (sender, args) =>
            {
                // The curve activity is started from the current activity with request code 1 and
                // the instance id. This fragment handles no result; its edits are picked up by the
                // reload in OnResume.
                intent = new Intent(Context, typeof(GyroCurveActivity));
                intent.PutExtra(ITEM_CHANGE_BROADCAST_ID_EXTRA_INTENT_LABEL, _gyroInstanceId);
                AirWareActivityManager.CurrentActivity.StartActivityForResult(intent, 1);
            };

            _typeSpinner.ItemSelected += (sender, args) =>
            {
                // Reselecting the current type is ignored, so the curve is reset only on a real
                // change. ResetCurve runs before SaveModel, so the new type and the flattened
                // curve are stored together.
                if (!IsUIUpdating && _viewModel.GyroType != (byte)args.Value)//addded safeguards on UI-specific logic
                {
                    _viewModel.GyroType = (uint)((byte)args.Value);
                    ResetCurve();
                    SaveModel();
                }
            };

            _gainSpinner.ItemSelected += (sender, args) =>
            {
                if (!IsUIUpdating) //addded safeguard on UI-specific logic
                {
                    // Every gain selection made by the user is saved, even when it equals the
                    // current value.
                    _viewModel.GainId = (DEVID)args.Value;
                    SaveModel();
                }
            };
        }

        /// <summary>
        /// Builds a map from the raw range -2047..2047 to an output range with a top of 100. The
        /// bottom is -100 for Pitch and 0 otherwise. Every point of every authority curve is then
        /// set to the raw value that InvTransform gives for output 0, so the flat level depends on
        /// the type.
        /// </summary>
        public void ResetCurve()
        {
            ScaleMap iMap = new ScaleMap();
            iMap.ToMax = (short)100;
            if (_viewModel.GyroType == (int)GyroType.Pitch)
            {
                iMap.ToMin = -100;
            }
            else
            {
                iMap.ToMin = (short)0;
            }
            iMap.FromMax = (short)2047;
            iMap.FromMin = (short)-2047;
            for (int ii = 0; ii < _viewModel.Authority.Length; ii++)
            {
                // Only the first Points entries of each curve's YValues are written.
                for (int pp = 0; pp < _viewModel.Authority[ii].Points; pp++)
                {
                    _viewModel.Authority[ii].YValues[pp] = (short)iMap.InvTransform(0);
                }
            }
        }



        public override void OnPause()
        {
            base.OnPause();
        }

        public override void OnResume()
        {
            // Reloads before base.OnResume. On the first resume this repeats the load already done
            // in OnCreateView.
            ReloadFragment();
            base.OnResume();
        }

        #endregion

        #region Fragment Utilities

        /// <summary>
        /// General utility for when this fragment is changed by another activity
        /// </summary>
        public void ReloadFragment()
        {
            GetModel();
            UpdateUI();
        }

        #endregion

        #region ViewModel Control

        public void SaveModel()
        {
            // Converts the one-based id to the cache's zero-based index. Ids start at 1, because
            // an id of 0 cast to uint gives uint.MaxValue.
            Globals.CPCache.Acro.SetGyro(_viewModel, (uint)(_gyroInstanceId - 1));
        }

        public void GetModel()
        {
            // The fetched model is edited by the handlers and written back only through SaveModel,
            // so every edit path calls SaveModel after changing it.
            _viewModel = Globals.CPCache.Acro.GetGyro((uint)(_gyroInstanceId - 1));
        }

        #endregion

        public override void OnDestroy()
        {
            base.OnDestroy();
        }
    }
}
