/*
 * Shows up to eight trim-report rows, A to H, taken from the selected model's audio-event trim
 * report list, and lets the user switch each entry on or off and set one volume for all of them.
 * OnCreate finds the views and attaches click and switch handlers, but only after the splash has
 * run. Each OnResume reloads the rows through SetTextBoxValues, which also fills the _trimReport
 * fields. SetSound later writes the shared volume through those fields. Tapping a row puts its
 * title, labels and device id into CommonProperty and opens the detail screen. The sound button
 * opens the volume screen, and OnActivityResult applies the value it returns, so the fields and
 * volume are state shared by these paths.
 */
using System;

using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using IXInterface;
using ModelLib.Audio_Events;
using ModelLib.GenericModel;
using Shared;
using Shared.StorageModels;

using AirWare.UI.BaseClass;
using AirWare.UI.Controls;
using AirWare.UI.Util;
using static Android.Widget.CompoundButton;
using DEVID = IXInterface.Constants.DEVID;

namespace AirWare.UI.Views.Audio_Events
{
    /// <summary>
    /// Exported = false keeps other apps from starting this activity, and the orientation is fixed
    /// to landscape, so rotation does not recreate it.
    /// </summary>
    [Activity(Exported = false, ScreenOrientation = Android.Content.PM.ScreenOrientation.Landscape)]
    public class TrimReportsActivity : AirWareActivity, View.IOnClickListener
    {
        /// <summary>
        /// The header bar only has its title set, once, in IntializeControls.
        /// </summary>
        HeaderBarControl headerBar;
        /// <summary>
        /// Set to -1 until SetTextBoxValues seeds it from trim A's voice volume, or until the
        /// volume screen returns a value.
        /// </summary>
        private double volume = -1;

        /// <summary>
        /// These row views show three item names joined by " | ". Tapping one opens the detail
        /// screen for its trim. Its Enabled state always follows the matching switch.
        /// </summary>
        private TextView txtTrimReportA;
        private TextView txtTrimReportB;
        private TextView txtTrimReportC;
        private TextView txtTrimReportD;
        private TextView txtTrimReportE;
        private TextView txtTrimReportF;
        private TextView txtTrimReportG;
        private TextView txtTrimReportH;

        /// <summary>
        /// Each switch mirrors the Enable flag of one entry. G and H get handlers only while extras
        /// are shown.
        /// </summary>
        private Switch switchTrimReportA;
        private Switch switchTrimReportB;
        private Switch switchTrimReportC;
        private Switch switchTrimReportD;
        private Switch switchTrimReportE;
        private Switch switchTrimReportF;
        private Switch switchTrimReportG;
        private Switch switchTrimReportH;

        /// <summary>
        /// This container wraps rows G and H. It uses Gone rather than Invisible, so hidden rows
        /// take no space in the layout.
        /// </summary>
        private LinearLayout _extraTrimContainer;
        /// <summary>
        /// This button is always made visible in IntializeControls, then shown or hidden on each
        /// resume from the stored volume model's AnalogId.
        /// </summary>
        private ImageButton SoundButton;

        /// <summary>
        /// SetTextBoxValues finds these entries on each resume by EventId: 150 to 155 for A to F,
        /// and 160 and 161 for G and H. SetSound writes through these fields, so they must be
        /// loaded before it runs.
        /// </summary>
        private TrimReport _trimReportA;
        private TrimReport _trimReportB;
        private TrimReport _trimReportC;
        private TrimReport _trimReportD;
        private TrimReport _trimReportE;
        private TrimReport _trimReportF;
        private TrimReport _trimReportG;
        private TrimReport _trimReportH;

        /// <summary>
        /// Read on every use, so the screen follows the feature flag as it stands at each call.
        /// </summary>
        private bool ShowExtras => Globals.Features.HorizontalTrimsSupported;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            // base.OnCreate runs before the splash check, so Android's required call through to
            // the base class still happens on the early return.
            base.OnCreate(savedInstanceState);
            // Without the splash having run, no layout is set and no controls or handlers exist on
            // this screen.
            if (!Globals.IsSplashStarted)
            {
                // simply return w/o setting the content
                return;
            }
            // The layout must be set before any FindViewById in IntializeControls, because the
            // lookups search the content view for these ids.
            SetContentView(Resource.Layout.TrimReport);
            // Controls must exist before InitializeObservers attaches handlers to the switches.
            IntializeControls();
            InitializeObservers();
        }

        /// <summary>
        /// Looks up every view by id, applies the extras visibility, the title and the sound
        /// button, and registers this activity as the click listener for the rows.
        /// </summary>
        private void IntializeControls()
        {
            // The ids trimReportAValue to trimReportHValue are the same ones OnClick compares
            // against to tell rows apart.
            txtTrimReportA = FindViewById<TextView>(Resource.Id.trimReportAValue);
            txtTrimReportB = FindViewById<TextView>(Resource.Id.trimReportBValue);
            txtTrimReportC = FindViewById<TextView>(Resource.Id.trimReportCValue);
            txtTrimReportD = FindViewById<TextView>(Resource.Id.trimReportDValue);
            txtTrimReportE = FindViewById<TextView>(Resource.Id.trimReportEValue);
            txtTrimReportF = FindViewById<TextView>(Resource.Id.trimReportFValue);
            txtTrimReportG = FindViewById<TextView>(Resource.Id.trimReportGValue);
            txtTrimReportH = FindViewById<TextView>(Resource.Id.trimReportHValue);

            // The switch ids are numbered One to Eight for rows A to H.
            switchTrimReportA = FindViewById<Switch>(Resource.Id.TrimReportEnableDisableSwitchOne);
            switchTrimReportB = FindViewById<Switch>(Resource.Id.TrimReportEnableDisableSwitchTwo);
            switchTrimReportC = FindViewById<Switch>(Resource.Id.TrimReportEnableDisableSwitchThree);
            switchTrimReportD = FindViewById<Switch>(Resource.Id.TrimReportEnableDisableSwitchFour);
            switchTrimReportE = FindViewById<Switch>(Resource.Id.TrimReportEnableDisableSwitchFive);
            switchTrimReportF = FindViewById<Switch>(Resource.Id.TrimReportEnableDisableSwitchSix);
            switchTrimReportG = FindViewById<Switch>(Resource.Id.TrimReportEnableDisableSwitchSeven);
            switchTrimReportH = FindViewById<Switch>(Resource.Id.TrimReportEnableDisableSwitchEight);

            // If the feature flag changes after this line runs, the visibility here stays as set
            // until the activity is created again.
            _extraTrimContainer = FindViewById<LinearLayout>(Resource.Id.ExtraTrimsContainer);
            // Trims G and H appear only when the selected model supports horizontal trims; their
            // click and switch handlers are attached under the same condition.
            _extraTrimContainer.Visibility = ShowExtras ? ViewStates.Visible : ViewStates.Gone;

            // The header is looked up as a custom HeaderBarControl, so the layout must declare
            // that type at this id.
            headerBar = FindViewById<HeaderBarControl>(Resource.Id.trimReportHeaderControl);
            headerBar.Title = Resources.GetString(Resource.String.Trim_Reports_Title);

            // This button is looked up every time, but OnResume only changes its visibility when
            // it is not null.
            SoundButton = FindViewById<ImageButton>(Resource.Id.SoundButton);
            // OnResume can hide this button again depending on the stored volume model.
            SoundButton.Visibility = ViewStates.Visible;

            // All rows share one listener, this activity, so OnClick must branch on v.Id.
            txtTrimReportA.SetOnClickListener(this);
            txtTrimReportB.SetOnClickListener(this);
            txtTrimReportC.SetOnClickListener(this);
            txtTrimReportD.SetOnClickListener(this);
            txtTrimReportE.SetOnClickListener(this);
            txtTrimReportF.SetOnClickListener(this);
            // Without extras, G and H get no listener, so taps on them never reach OnClick.
            if (ShowExtras) {
                txtTrimReportG.SetOnClickListener(this);
                txtTrimReportH.SetOnClickListener(this);
            }

            // volume is read when the button is tapped, not when the handler is attached. The
            // volume screen therefore gets the latest value set by SetTextBoxValues or
            // OnActivityResult, for example "0.6" after trim A's voice was read as 0.6.
            SoundButton.Click += (sender, args) =>
            {
                    // This explicit intent targets VolumeActivity in this app, which returns its
                    // choice through OnActivityResult.
                    var intent = new Android.Content.Intent(this, typeof(VolumeActivity));
                    // The volume screen is told to change this screen's value, not the system
                    // volume.
                    intent.PutExtra("IS_UPDATE_SYSTEM_VOLUME", false);
                    // A volume of -1 means no value has been read from the model yet, so the
                    // volume screen opens at 1.0 instead.
                    if (volume == -1)
                        intent.PutExtra("VOLUME_VALUE", "1.0");
                    else
                        intent.PutExtra("VOLUME_VALUE", volume.ToString());

                    // Request code 1 must match the check in OnActivityResult, or the chosen
                    // volume is never applied.
                    StartActivityForResult(intent, 1);
            };
        }
        /// <summary>
        /// Only a Result.Ok with request code 1 is acted on. Any other code or result does nothing
        /// beyond the base call.
        /// </summary>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Android.Content.Intent data)
        {
            // The base call runs first and ahead of the early return, so every result is passed on
            // to it.
            base.OnActivityResult(requestCode, resultCode, data);

            // Cancelling the volume screen leaves the current volume and the model untouched.
            if (resultCode == Result.Canceled)
            {
                // Leaving here also skips SetSound, so the entries keep the volume they already
                // hold.
                return;
            }

            // This result arrives before OnResume, so the trim report fields still hold the
            // entries found on the last resume.
            if (resultCode == Result.Ok && requestCode == 1)
            {
                // volume is assigned before SetSound runs. If the conversion throws, volume and
                // the entries stay as they were.
                try
                {
                    // The result comes back as a string under "VOLUME". If conversion or SetSound
                    // throws, the error is logged and the screen carries on.
                    volume = Convert.ToDouble(data.GetStringExtra("VOLUME"));
                    // SetTextBoxValues runs again in OnResume and applies the volume once more,
                    // because it is no longer -1.
                    SetSound();
                }
                catch (Exception ex)
                {
                    // The exception is only logged and not shown to the user, so a failed update
                    // is silent on screen.
                    SollazaLogger.WriteLine(ex);
                }
            }
        }

        /// <summary>
        /// Handlers are attached before the first OnResume. Setting Checked there fires them when
        /// the value changes, and they write the same Enable value back.
        /// </summary>
        private void InitializeObservers()
        {
            // A switch changes in two ways, by the user or by SetTextBoxValues setting Checked,
            // and both paths reach these handlers.
            switchTrimReportA.CheckedChange += switchTrimReportA_CheckedChange;
            switchTrimReportB.CheckedChange += switchTrimReportB_CheckedChange;
            switchTrimReportC.CheckedChange += switchTrimReportC_CheckedChange;
            switchTrimReportD.CheckedChange += switchTrimReportD_CheckedChange;
            switchTrimReportE.CheckedChange += switchTrimReportE_CheckedChange;
            switchTrimReportF.CheckedChange += switchTrimReportF_CheckedChange;
            // This uses the same condition as the click listeners, so G and H are either wired for
            // both taps and toggles or for neither.
            if (ShowExtras) {
                switchTrimReportG.CheckedChange += switchTrimReportG_CheckedChange;
                switchTrimReportH.CheckedChange += switchTrimReportH_CheckedChange;
            }
        }

        /// <summary>
        /// Each switch handler finds its entry by the same EventId that SetTextBoxValues uses for
        /// that row, then keeps the row text's enabled state and the model's Enable flag equal to
        /// the switch.
        /// </summary>
        private void switchTrimReportA_CheckedChange(object sender, CheckedChangeEventArgs e)
        {
            // The model is fetched again on each toggle rather than using _trimReportA, so the
            // write goes to whichever model is selected now. Find returns the first entry with
            // EventId 150, so a duplicate after it is never changed. If no entry matches, only the
            // row text changes.
            var trimReportAaaa = Globals.GlobalModelCache.getSelectedModel().AudioEvent.TrimReportList.Find(p => p.AssociatedTrim.EventId == 150);
            // Checked is read from the field rather than from the event args, so the state after
            // the change decides both branches.
            if (switchTrimReportA.Checked == true)
            {
                txtTrimReportA.Enabled = true;
                if (trimReportAaaa != null)
                    trimReportAaaa.Enable = true;
            }
            else
            {
                txtTrimReportA.Enabled = false;
                if (trimReportAaaa != null)
                    trimReportAaaa.Enable = false;
            }
        }
        private void switchTrimReportB_CheckedChange(object sender, CheckedChangeEventArgs e)
        {
            // Row B uses the same steps as row A, for EventId 151.
            var trimSpeedBbbb = Globals.GlobalModelCache.getSelectedModel().AudioEvent.TrimReportList.Find(p => p.AssociatedTrim.EventId == 151);
            if (switchTrimReportB.Checked == true)
            {
                txtTrimReportB.Enabled = true;
                if (trimSpeedBbbb != null)
                    trimSpeedBbbb.Enable = true;
            }
            else
            {
                txtTrimReportB.Enabled = false;
                if (trimSpeedBbbb != null)
                    trimSpeedBbbb.Enable = false;
            }
        }
        private void switchTrimReportC_CheckedChange(object sender, CheckedChangeEventArgs e)
        {
            // Row C uses the same steps, for EventId 152.
            var trimReportCccc = Globals.GlobalModelCache.getSelectedModel().AudioEvent.TrimReportList.Find(p => p.AssociatedTrim.EventId == 152);
            if (switchTrimReportC.Checked == true)
            {
                txtTrimReportC.Enabled = true;
                if (trimReportCccc != null)
                    trimReportCccc.Enable = true;
            }
            else
            {
                txtTrimReportC.Enabled = false;
                if (trimReportCccc != null)
                    trimReportCccc.Enable = false;
            }
        }
        private void switchTrimReportD_CheckedChange(object sender, CheckedChangeEventArgs e)
        {
            // Row D uses the same steps, for EventId 153.
            var trimReportDddd = Globals.GlobalModelCache.getSelectedModel().AudioEvent.TrimReportList.Find(p => p.AssociatedTrim.EventId == 153);
            if (switchTrimReportD.Checked == true)
            {
                txtTrimReportD.Enabled = true;
                if (trimReportDddd != null)
                    trimReportDddd.Enable = true;
            }
            else
            {
                txtTrimReportD.Enabled = false;
                if (trimReportDddd != null)
                    trimReportDddd.Enable = false;
            }
        }

        private void switchTrimReportE_CheckedChange(object sender, CheckedChangeEventArgs e)
        {
            // Row E uses the same steps, for EventId 154.
            var trimReporteeee = Globals.GlobalModelCache.getSelectedModel().AudioEvent.TrimReportList.Find(p => p.AssociatedTrim.EventId == 154);
            if (switchTrimReportE.Checked == true)
            {
                txtTrimReportE.Enabled = true;
                if (trimReporteeee != null)
                    trimReporteeee.Enable = true;
            }
            else
            {
                txtTrimReportE.Enabled = false;
                if (trimReporteeee != null)
                    trimReporteeee.Enable = false;
            }
        }
        private void switchTrimReportF_CheckedChange(object sender, CheckedChangeEventArgs e)
        {
            // Row F uses the same steps, for EventId 155.
            var trimReportFfff = Globals.GlobalModelCache.getSelectedModel().AudioEvent.TrimReportList.Find(p => p.AssociatedTrim.EventId == 155);
            if (switchTrimReportF.Checked == true)
            {
                txtTrimReportF.Enabled = true;
                if (trimReportFfff != null)
                    trimReportFfff.Enable = true;
            }
            else
            {
                txtTrimReportF.Enabled = false;
                if (trimReportFfff != null)
                    trimReportFfff.Enable = false;
            }
        }

        private void switchTrimReportG_CheckedChange(object sender, CheckedChangeEventArgs e)
        {
            // Row G uses EventId 160. This handler is attached only when extras were shown at
            // creation.
            var trimReportGggg = Globals.GlobalModelCache.getSelectedModel().AudioEvent.TrimReportList.Find(p => p.AssociatedTrim.EventId == 160);
            if (switchTrimReportG.Checked == true)
            {
                txtTrimReportG.Enabled = true;
                if (trimReportGggg != null)
                    trimReportGggg.Enable = true;
            }
            else
            {
                txtTrimReportG.Enabled = false;
                if (trimReportGggg != null)
                    trimReportGggg.Enable = false;
            }
        }
        private void switchTrimReportH_CheckedChange(object sender, CheckedChangeEventArgs e)
        {
            // Row H uses EventId 161, under the same condition as row G.
            var trimReportHhhh = Globals.GlobalModelCache.getSelectedModel().AudioEvent.TrimReportList.Find(p => p.AssociatedTrim.EventId == 161);
            if (switchTrimReportH.Checked == true)
            {
                txtTrimReportH.Enabled = true;
                if (trimReportHhhh != null)
                    trimReportHhhh.Enable = true;
            }
            else
            {
                txtTrimReportH.Enabled = false;
                if (trimReportHhhh != null)
                    trimReportHhhh.Enable = false;
            }
        }

        /// <summary>
        /// Loads each row from the selected model. Rows whose entry is not found keep their layout
        /// defaults.
        /// </summary>
        private void SetTextBoxValues()
        {
            // The model is fetched once here, so every row in this pass reads from the same model.
            Model model = Globals.GlobalModelCache.getSelectedModel();
            // Find returns null when no entry has this EventId. The null checks below then skip
            // the row, and SetSound skips it too.
            _trimReportA = model.AudioEvent.TrimReportList.Find(p => p.AssociatedTrim.EventId == 150);
            _trimReportB = model.AudioEvent.TrimReportList.Find(p => p.AssociatedTrim.EventId == 151);
            _trimReportC = model.AudioEvent.TrimReportList.Find(p => p.AssociatedTrim.EventId == 152);
            _trimReportD = model.AudioEvent.TrimReportList.Find(p => p.AssociatedTrim.EventId == 153);
            _trimReportE = model.AudioEvent.TrimReportList.Find(p => p.AssociatedTrim.EventId == 154);
            _trimReportF = model.AudioEvent.TrimReportList.Find(p => p.AssociatedTrim.EventId == 155);

            // G and H are looked up only when extras are shown, otherwise they stay null and their
            // rows are skipped.
            if (ShowExtras) {
                // Without extras these lines do not run, and G and H keep whatever they held
                // before.
                _trimReportG = model.AudioEvent.TrimReportList.Find(p => p.AssociatedTrim.EventId == 160);
                _trimReportH = model.AudioEvent.TrimReportList.Find(p => p.AssociatedTrim.EventId == 161);
            }

            // Each row needs at least three items in TrimReports, because indexes 0 to 2 are read
            // with nothing in this method to catch a shorter list.
            if (_trimReportA != null)
            {
                // Each entry is read as three TrimReports, indexes 0 to 2.
                String timeIn = Utils.GetSwitchLangValue(KindName(_trimReportA.TrimReports[0].type),Java.Util.Locale.Default.Language);
                String energyIn = Utils.GetSwitchLangValue(KindName(_trimReportA.TrimReports[1].type),Java.Util.Locale.Default.Language);
                String peakLeq = Utils.GetSwitchLangValue(KindName(_trimReportA.TrimReports[2].type),Java.Util.Locale.Default.Language);
                // Items are shown in the order 0, 2, 1. For example, items "x", "y", "z" at
                // indexes 0, 1, 2 display as "X | Z | Y".
                String result = CheckAndReplace(timeIn) + " | " + CheckAndReplace(peakLeq) + " | " + CheckAndReplace(energyIn);
                // Each part has gone through CheckAndReplace, so with separators included a row is
                // at most 36 characters long.
                txtTrimReportA.Text = result;
                // This assignment can fire the switch handler attached in InitializeObservers.
                switchTrimReportA.Checked = _trimReportA.Enable;
                // The text state is set here as well because a switch only fires its handler when
                // Checked really changes. If the stored Enable already matches the switch, no
                // handler runs, yet the row still needs its Enabled state set.
                if (switchTrimReportA.Checked == true)
                {
                    txtTrimReportA.Enabled = true;
                }
                else
                {
                    txtTrimReportA.Enabled = false;
                }
            }
            // B shows its items in the same 0, 2, 1 order as A.
            if (_trimReportB != null)
            {
                String timeIn = Utils.GetSwitchLangValue(KindName(_trimReportB.TrimReports[0].type),Java.Util.Locale.Default.Language);
                String energyIn = Utils.GetSwitchLangValue(KindName(_trimReportB.TrimReports[1].type),Java.Util.Locale.Default.Language);
                String peakLeq = Utils.GetSwitchLangValue(KindName(_trimReportB.TrimReports[2].type),Java.Util.Locale.Default.Language);
                String result = CheckAndReplace(timeIn) + " | " + CheckAndReplace(peakLeq) + " | " + CheckAndReplace(energyIn);
                txtTrimReportB.Text = result;
                switchTrimReportB.Checked = _trimReportB.Enable;
                if (switchTrimReportB.Checked == true)
                {
                    txtTrimReportB.Enabled = true;
                }
                else
                {
                    txtTrimReportB.Enabled = false;
                }
            }
            // C keeps the same 0, 2, 1 order. Only the local names differ.
            if (_trimReportC != null)
            {
                String timeIn = Utils.GetSwitchLangValue(KindName(_trimReportC.TrimReports[0].type),Java.Util.Locale.Default.Language);
                String energyIn = Utils.GetSwitchLangValue(KindName(_trimReportC.TrimReports[1].type),Java.Util.Locale.Default.Language);
                String lcPeak = Utils.GetSwitchLangValue(KindName(_trimReportC.TrimReports[2].type),Java.Util.Locale.Default.Language);
                String result = CheckAndReplace(timeIn) + " | " + CheckAndReplace(lcPeak) + " | " + CheckAndReplace(energyIn);
                txtTrimReportC.Text = result;
                switchTrimReportC.Checked = _trimReportC.Enable;
                if (switchTrimReportC.Checked == true)
                {
                    txtTrimReportC.Enabled = true;
                }
                else
                {
                    txtTrimReportC.Enabled = false;
                }
            }
            // D also shows its items in the order 0, 2, 1.
            if (_trimReportD != null)
            {
                String peakIn = Utils.GetSwitchLangValue(KindName(_trimReportD.TrimReports[0].type),Java.Util.Locale.Default.Language);
                String peakLeq = Utils.GetSwitchLangValue(KindName(_trimReportD.TrimReports[1].type),Java.Util.Locale.Default.Language);
                String lcPeak = Utils.GetSwitchLangValue(KindName(_trimReportD.TrimReports[2].type),Java.Util.Locale.Default.Language);
                String result = CheckAndReplace(peakIn) + " | " + CheckAndReplace(lcPeak) + " | " + CheckAndReplace(peakLeq);
                txtTrimReportD.Text = result;
                switchTrimReportD.Checked = _trimReportD.Enable;
                if (switchTrimReportD.Checked == true)
                {
                    txtTrimReportD.Enabled = true;
                }
                else
                {
                    txtTrimReportD.Enabled = false;
                }
            }
            // E shows its items in the order 0, 2, 1.
            if (_trimReportE != null)
            {
                String peakIn = Utils.GetSwitchLangValue(KindName(_trimReportE.TrimReports[0].type),Java.Util.Locale.Default.Language);
                String peakLeq = Utils.GetSwitchLangValue(KindName(_trimReportE.TrimReports[1].type),Java.Util.Locale.Default.Language);
                String timeIn = Utils.GetSwitchLangValue(KindName(_trimReportE.TrimReports[2].type),Java.Util.Locale.Default.Language);
                String result = CheckAndReplace(peakIn) + " | " + CheckAndReplace(timeIn) + " | " + CheckAndReplace(peakLeq);
                txtTrimReportE.Text = result;
                switchTrimReportE.Checked = _trimReportE.Enable;
                if (switchTrimReportE.Checked == true)
                {
                    txtTrimReportE.Enabled = true;
                }
                else
                {
                    txtTrimReportE.Enabled = false;
                }
            }
            // F shows its items in the order 0, 2, 1.
            if (_trimReportF != null)
            {
                String peakIn = Utils.GetSwitchLangValue(KindName(_trimReportF.TrimReports[0].type),Java.Util.Locale.Default.Language);
                String lcPeak = Utils.GetSwitchLangValue(KindName(_trimReportF.TrimReports[1].type),Java.Util.Locale.Default.Language);
                String timeIn = Utils.GetSwitchLangValue(KindName(_trimReportF.TrimReports[2].type),Java.Util.Locale.Default.Language);
                String result = CheckAndReplace(peakIn) + " | " + CheckAndReplace(timeIn) + " | " + CheckAndReplace(lcPeak);
                txtTrimReportF.Text = result;
                switchTrimReportF.Checked = _trimReportF.Enable;
                if (switchTrimReportF.Checked == true)
                {
                    txtTrimReportF.Enabled = true;
                }
                else
                {
                    txtTrimReportF.Enabled = false;
                }
            }
            // G and H also use the order 0, 2, 1. Their rows sit inside the extras container.
            if (_trimReportG != null)
            {
                String lcTime = Utils.GetSwitchLangValue(KindName(_trimReportG.TrimReports[0].type),Java.Util.Locale.Default.Language);
                String leqTime = Utils.GetSwitchLangValue(KindName(_trimReportG.TrimReports[1].type),Java.Util.Locale.Default.Language);
                String timeIn = Utils.GetSwitchLangValue(KindName(_trimReportG.TrimReports[2].type),Java.Util.Locale.Default.Language);
                String result = CheckAndReplace(lcTime) + " | " + CheckAndReplace(timeIn) + " | " + CheckAndReplace(leqTime);
                txtTrimReportG.Text = result;
                switchTrimReportG.Checked = _trimReportG.Enable;
                if (switchTrimReportG.Checked == true)
                {
                    txtTrimReportG.Enabled = true;
                }
                else
                {
                    txtTrimReportG.Enabled = false;
                }
            }
            if (_trimReportH != null)
            {
                String lcPeak = Utils.GetSwitchLangValue(KindName(_trimReportH.TrimReports[0].type),Java.Util.Locale.Default.Language);
                String lcTime = Utils.GetSwitchLangValue(KindName(_trimReportH.TrimReports[1].type),Java.Util.Locale.Default.Language);
                String timeIn = Utils.GetSwitchLangValue(KindName(_trimReportH.TrimReports[2].type),Java.Util.Locale.Default.Language);
                String result = CheckAndReplace(lcPeak) + " | " + CheckAndReplace(timeIn) + " | " + CheckAndReplace(lcTime);
                txtTrimReportH.Text = result;
                switchTrimReportH.Checked = _trimReportH.Enable;
                if (switchTrimReportH.Checked == true)
                {
                    txtTrimReportH.Enabled = true;
                }
                else
                {
                    txtTrimReportH.Enabled = false;
                }
            }
            // A volume returned from the volume screen is pushed to every entry. Otherwise the
            // screen takes trim A's voice volume as the shared value.
            if (volume != -1)
            {
                // All entries for this pass have already been found, so the pending volume goes
                // into the current model's entries and not into ones left from an earlier resume.
                SetSound();
            }
            else if (_trimReportA != null)
            {
                // Only trim A's voice volume is read here, not its items. If A is missing, volume
                // stays -1 and the sound button sends "1.0".
                volume = _trimReportA.ExclusiveVoice.Volume;
            }
        }

        /// <summary>
        /// One volume is applied to each entry's voice and to all of its report items. A to F must
        /// already be loaded by SetTextBoxValues. G and H are touched only when extras are shown.
        /// </summary>
        private void SetSound()
        {
            // Voices are set first and items second. Both passes go through the same fields, so
            // the result does not depend on this order.
            if (_trimReportA != null)
                _trimReportA.ExclusiveVoice.Volume = volume;
            if (_trimReportB != null)
                _trimReportB.ExclusiveVoice.Volume = volume;
            if (_trimReportC != null)
                _trimReportC.ExclusiveVoice.Volume = volume;
            if (_trimReportD != null)
                _trimReportD.ExclusiveVoice.Volume = volume;
            if (_trimReportE != null)
                _trimReportE.ExclusiveVoice.Volume = volume;
            if (_trimReportF != null)
                _trimReportF.ExclusiveVoice.Volume = volume;
            
            // The foreach casts each item to IContent, so an item that does not implement it
            // throws InvalidCastException.
            if (_trimReportA != null)
            foreach (IContent content in _trimReportA.TrimReports)
            {
                content.Volume = volume;
            }
            if (_trimReportB != null)
            foreach (IContent content in _trimReportB.TrimReports)
            {
                content.Volume = volume;
            }
            if (_trimReportC != null)
            foreach (IContent content in _trimReportC.TrimReports)
            {
                content.Volume = volume;
            }
            if (_trimReportD != null)
            foreach (IContent content in _trimReportD.TrimReports)
            {
                content.Volume = volume;
            }
            if (_trimReportE != null)
            foreach (IContent content in _trimReportE.TrimReports)
            {
                content.Volume = volume;
            }
            if (_trimReportF != null)
            foreach (IContent content in _trimReportF.TrimReports)
            {
                content.Volume = volume;
            }

            // This check is made again here, so with extras off, G and H are left alone even if
            // they still hold entries.
            if (ShowExtras) {
                if (_trimReportG != null)
                    _trimReportG.ExclusiveVoice.Volume = volume;
                if (_trimReportH != null)
                    _trimReportH.ExclusiveVoice.Volume = volume;
                if (_trimReportG != null)
                foreach (IContent content in _trimReportG.TrimReports)
                {
                    content.Volume = volume;
                }
                if (_trimReportH != null)
                foreach (IContent content in _trimReportH.TrimReports)
                {
                    content.Volume = volume;
                }
            }
        }

        /// <summary>
        /// A kind's own name, the first declared for its value (ToString gives any of its aliases).
        /// </summary>
        private static string KindName(WarningReportTypes type) =>
            Array.Find(typeof(WarningReportTypes).GetFields(), f => f.IsLiteral && type.Equals(f.GetValue(null))).Name;

        /// <summary>
        /// Makes a label fit a row: slashes are removed, then text over 10 characters is cut to 9
        /// plus a period. Last come upper-casing and trimming.
        /// </summary>
        private String CheckAndReplace(String val)
        {
            // result starts as val but is replaced below, so it never returns the raw input. val
            // must not be null, because Contains is called on it first.
            string result = val;
            // Slashes are removed before the length check. For example, "abcdefghij/k" is 12
            // characters, becomes "abcdefghijk" with 11, and is then cut to "abcdefghi.".
            if (val.Contains("/")){
                val = val.Replace("/", "");
            }
            // Example: "abcdefghijkl" (12 characters) becomes "abcdefghi." and then "ABCDEFGHI.".
            // A 10-character label is kept whole.
            if (val.Length > 10){
                // Substring(0, 9) keeps characters 0 to 8, so the period becomes the tenth
                // character.
                val = val.Substring(0, 9) + ".";
            }
            // Trimming runs after the cut, so trailing spaces inside the first 9 characters are
            // dropped and the result can be shorter than 10.
            result = val.ToUpper().Trim();
            // Upper-casing uses the current culture, so results for the same label can vary with
            // the device locale.
            return result;
        }

        /// <summary>
        /// Passes the chosen trim to the detail screen through shared CommonProperty values.
        /// </summary>
        public void OnClick(View v)
        {
            // Reset first so that a view matching no row leaves -1 for the resources and 0 for the
            // device id, and no value left over from an earlier click.
            CommonProperty.TrimTitleRes = -1;
            // Both label resources are reset along with the title, so the detail screen never
            // pairs a new title with old labels.
            CommonProperty.TrimLabel1Res = -1;
            CommonProperty.TrimLabel2Res = -1;
            CommonProperty.TrimDevId = 0;
            // Rows A to F are matched first. G and H are compared only under the extras check
            // further down.
            if (v.Id == Resource.Id.trimReportAValue)
            {
                CommonProperty.TrimTitleRes = Resource.String.Trim_Reports_TrimA_Title;
                // A, C, E and F share one label pair. B, D, G and H share the other.
                CommonProperty.TrimLabel1Res = Resource.String.AirWare_16582_13017;
                CommonProperty.TrimLabel2Res = Resource.String.AirWare_16583_12945;
                // Each row sends a different DEVID member, and the detail screen reads it from
                // CommonProperty.TrimDevId.
                CommonProperty.TrimDevId = DEVID.DEV_TPWM1;
                // StartActivity runs only after all four values are set, because the detail screen
                // reads them from CommonProperty and not from the intent.
                StartActivity(typeof(TrimReportDetailActivity));
            }
            else if (v.Id == Resource.Id.trimReportBValue)
            {
                CommonProperty.TrimTitleRes = Resource.String.Trim_Reports_TrimB_Title;
                CommonProperty.TrimLabel1Res = Resource.String.AirWare_16617_13005;
                CommonProperty.TrimLabel2Res = Resource.String.AirWare_16616_13015;
                CommonProperty.TrimDevId = DEVID.DEV_TPWM2;
                StartActivity(typeof(TrimReportDetailActivity));
            }
            else if (v.Id == Resource.Id.trimReportCValue)
            {
                CommonProperty.TrimTitleRes = Resource.String.Trim_Reports_TrimC_Title;
                CommonProperty.TrimLabel1Res = Resource.String.AirWare_16582_13017;
                CommonProperty.TrimLabel2Res = Resource.String.AirWare_16583_12945;
                CommonProperty.TrimDevId = DEVID.DEV_TPWM3;
                StartActivity(typeof(TrimReportDetailActivity));

            }
            else if (v.Id == Resource.Id.trimReportDValue)
            {
                CommonProperty.TrimTitleRes = Resource.String.Trim_Reports_TrimD_Title;
                CommonProperty.TrimLabel1Res = Resource.String.AirWare_16617_13005;
                CommonProperty.TrimLabel2Res = Resource.String.AirWare_16616_13015;
                CommonProperty.TrimDevId = DEVID.DEV_TPWM4;
                StartActivity(typeof(TrimReportDetailActivity));
            }
            else if (v.Id == Resource.Id.trimReportEValue)
            {
                CommonProperty.TrimTitleRes = Resource.String.Trim_Reports_TrimE_Title;
                CommonProperty.TrimLabel1Res = Resource.String.AirWare_16582_13017;
                CommonProperty.TrimLabel2Res = Resource.String.AirWare_16583_12945;
                CommonProperty.TrimDevId = DEVID.DEV_TPWM5;
                StartActivity(typeof(TrimReportDetailActivity));
            }
            else if (v.Id == Resource.Id.trimReportFValue){
                CommonProperty.TrimTitleRes = Resource.String.Trim_Reports_TrimF_Title;
                CommonProperty.TrimLabel1Res = Resource.String.AirWare_16582_13017;
                CommonProperty.TrimLabel2Res = Resource.String.AirWare_16583_12945;
                CommonProperty.TrimDevId = DEVID.DEV_TPWM6;
                StartActivity(typeof(TrimReportDetailActivity));
            }
            else if (ShowExtras) {
                if (v.Id == Resource.Id.trimReportGValue){
                    CommonProperty.TrimTitleRes = Resource.String.Trim_Reports_TrimG_Title;
                    CommonProperty.TrimLabel1Res = Resource.String.AirWare_16617_13005;
                    CommonProperty.TrimLabel2Res = Resource.String.AirWare_16616_13015;
                    CommonProperty.TrimDevId = DEVID.DEV_TPWMLH;
                    StartActivity(typeof(TrimReportDetailActivity));
                }
                else if (v.Id == Resource.Id.trimReportHValue){
                    CommonProperty.TrimTitleRes = Resource.String.Trim_Reports_TrimH_Title;
                    CommonProperty.TrimLabel1Res = Resource.String.AirWare_16617_13005;
                    CommonProperty.TrimLabel2Res = Resource.String.AirWare_16616_13015;
                    CommonProperty.TrimDevId = DEVID.DEV_TPWMRH;
                    StartActivity(typeof(TrimReportDetailActivity));
                }
            }
        }

        protected override void OnResume()
        {
            // The base OnResume runs before the reload, as Android requires of an overridden
            // lifecycle method.
            base.OnResume();
            // Runs on every return to this screen, so rows reflect changes made on the detail and
            // volume screens.
            SetTextBoxValues();

            // When no volume model is stored, the button keeps its current visibility. AnalogId 0
            // shows it, and any other value, such as 3, hides it. SoundButton is null when
            // OnCreate returned before setting the layout.
            VolumeStorageModel volumeStorageModel = Utils.GetVolumeModel();
            if (volumeStorageModel != null && SoundButton != null)
                SoundButton.Visibility = volumeStorageModel.AnalogId == 0 ? ViewStates.Visible : ViewStates.Gone;
        }

        protected override void OnPause()
        {
            // The base OnPause runs first, as Android requires, before anything else here.
            base.OnPause();
            // Runs whenever the screen leaves the foreground, including when the detail or volume
            // screen opens.
            SaveEnableDisableState();
        }

        /// <summary>
        /// The switch handlers already write each Enable flag into its model entry as the switch
        /// changes, so by the time OnPause calls this the model holds the switch states.
        /// </summary>
        private void SaveEnableDisableState()
        {
        }
    }
}
