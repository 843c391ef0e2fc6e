/*
 * Lets the user pick several non-template models from a checkbox list and write each one to a
 * file. The files are then shared, saved locally, or also copied into a folder chosen through the
 * storage access framework. OnCreate finds the controls, fills the format spinner, and builds the
 * title, buttons and one checkbox per model from GetDialogConfiguration. A Save or Export press
 * collects the checked slots into _seletedCheckBoxes, saves the active model first if it is among
 * them, and runs ExportFilesInBkg on a worker thread while a progress bar is shown. Each model
 * becomes an .ispm file built by ToISPM, or a .sollaza file from Globals.ixCp whose bytes arrive
 * through OnProgressEvent via volatile fields, and a follow-up method on the UI thread closes the
 * bar and finishes the activity.
 */
#region Using Statements

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Content;
using AirWare.UI.BaseClass;
using AirWare.UI.Controls;
using AirWare.UI.Models;
using ModelLib.GenericModel;
using PortableStorage;
using PortableStorage.Droid;
using Shared;
using Shared.Events;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using static Android.OS.Bundle;
using static ModelLib.GenericModel.ModelUtils;
using Android.Net;
#endregion

namespace AirWare.UI.Views.Dialogs
{

    /// <summary>
    /// Not exported, so only this app can start it; the screen is locked to landscape.
    /// </summary>
    [Activity(Exported = false, ScreenOrientation = ScreenOrientation.Landscape)]
    public class ExportMultipleModelsActivity : BaseClass.AirWareActivity
    {
        /// <summary>
        /// Static, so it outlives the instance. ExportFilesInBkg sets it to the AirWare folder
        /// under Globals.DownloadsPath, and AfterSaveFilesInBkgFinished shows it in its toast.
        /// </summary>
        private static string _exportDirectoryPath = String.Empty;

        /// <summary>
        /// Full local paths written in the current run. ExportFilesInBkg replaces the list,
        /// ProcessFile turns it into share URIs, and each After method sets it to null once done.
        /// </summary>
        private List<String> _filepaths = new List<string>();
        /// <summary>
        /// Filled by OnProgressEvent with a copy of the legacy export bytes; volatile so the worker
        /// that waits on fileFormattingComplete reads the latest array.
        /// </summary>
        private volatile byte[] _exportedFileBytes;
        /// <summary>
        /// Cleared before each legacy export and set by OnProgressEvent; volatile so the spin wait
        /// in ExportFilesInBkg sees the change.
        /// </summary>
        private volatile bool fileFormattingComplete = false;
        /// <summary>
        /// Becomes true when the active model's slot is among the checked items, which makes the
        /// button handlers call SaveCurrentModel before writing files.
        /// </summary>
        private bool isActiveModelExist = false;
        #region Objects Declarations
        /// <summary>
        /// Settings object that SetupDialogFromConfiguration reads to fill the title, message,
        /// three buttons and the checkbox list.
        /// </summary>
        public class ExportModelDialogConfiguration
        {
            public string TitleText { get; set; }
            public string MessageText { get; set; }
            public ButtonConfig LeftButtonConfig { get; set; }
            public ButtonConfig CenterButtonConfig { get; set; }
            public ButtonConfig RightButtonConfig { get; set; }

            public int FileExtension { get; set; }
            public checkBoxConfig checkbox { get; set; }
            /// <summary>
            /// Any non-empty string makes the model checkboxes visible in setupCheckBox; null or
            /// empty hides them.
            /// </summary>
            public String MakeInvisible { get; set; }
            public class ButtonConfig
            {
                public string Text { get; set; }
                public Action Action { get; set; }
            }

            public class checkBoxConfig
            {
                public string Text { get; set; }
                public Action Action { get; set; }
            }
        }

        /// <summary>
        /// Select-all box created in code and added to its own layout, outside modelListItems, so
        /// loops over that list see only model checkboxes.
        /// </summary>
        private CheckBox ChKSeleceAll;
        private AirWareSpinner _fileTypeSpinner;
        private TextView _fileModeText;
        protected Model _selectedModel;
        /// <summary>
        /// Menu items for the listed models, in the same order as the checkboxes in modelListItems;
        /// getSelectedModelList maps a checkbox index back to a slot number through this array.
        /// </summary>
        private MenuItemWithTitlesAndDrawables[] configuration;
        /// <summary>
        /// Checked entries as slot number and checkbox text, captured when a button is pressed;
        /// ExportFilesInBkg reads it for the models to write and the progress total.
        /// </summary>
        protected List<KeyValuePair<int, String>> _seletedCheckBoxes;


        /// <summary>
        /// Instantiated through Activator in ConvertModelToMenuItem, so it needs a public
        /// parameterless constructor and must be MenuItemWithTitlesAndDrawables or a subclass for
        /// the cast to succeed.
        /// </summary>
        protected System.Type MenuItemType = typeof(MenuItemWithTitlesAndDrawables);
        /// <summary>
        /// Accepts every model by default; a subclass can narrow which models get a checkbox.
        /// </summary>
        protected Func<Model, bool> _customModelFilterCondition = (x) => true;
        /// <summary>
        /// Handler attached to each dialog button, keyed by view id, so SetupButton can detach the
        /// old one before attaching a new one.
        /// </summary>
        private Dictionary<int, System.EventHandler> ButtonClickHandlers = null;


        /// <summary>
        /// Dark border for any theme other than Light, the light border only for Light.
        /// </summary>
        protected override int DesiredBkgColor()
        {
            {
                if (Globals.Theme != AppTheme.Light)
                {
                    return Resource.Drawable.dialog_border_gray_dark;
                }
                else
                {
                    return Resource.Drawable.dialog_border_gray;
                }
            }
        }

        /// <summary>
        /// Builds the dialog texts and actions. Left closes the dialog. Center saves to disk,
        /// through a folder picker when UseSAFForImportExport is set and straight to the local
        /// folder otherwise. Right writes the files and opens a share chooser. Both saving buttons
        /// stop with a toast when nothing is checked.
        /// </summary>
        protected ExportModelDialogConfiguration GetDialogConfiguration()
        {
            return new ExportModelDialogConfiguration
            {
                TitleText = Resources.GetText(Resource.String.AirWare_4404_67799),
                MessageText = Globals.Features.LegacySOLLAZAExportSupported ? Resources.GetText(Resource.String.AirWare_547842_125489) : Resources.GetText(Resource.String.File_Extension),
                MakeInvisible = "NO",
                LeftButtonConfig = new ExportModelDialogConfiguration.ButtonConfig
                {
                    Text = Resources.GetText(Resource.String.Untranslated_7),
                    Action = CloseAction()
                },
                CenterButtonConfig = new ExportModelDialogConfiguration.ButtonConfig
                {
                    Text = Resources.GetText(Resource.String.Save_To_Disk),
                    Action = () =>
                    {
                        // The active model's slot is compared with each checked key, so edits to
                        // the active model are saved before its file is written.
                        Model genericModel = Globals.GlobalModelCache.getSelectedModel();
                        _seletedCheckBoxes = getSelectedModelList();
                        if (_seletedCheckBoxes.Count == 0)
                        {
                            Toast.MakeText(this, GetString(Resource.String.Toast_SelectModel), ToastLength.Short).Show();
                        }
                        else
                        {
                            for (int ite = 0; ite < _seletedCheckBoxes.Count; ite++)
                            {
                                if (genericModel.ModelSlotNumber == (_seletedCheckBoxes[ite].Key))
                                {
                                    isActiveModelExist = true;
                                }
                            }
                            if (isActiveModelExist)
                            {
                                SaveCurrentModel();
                            }
                            // With SAF, BrowseForFolder asks for a folder and the export continues
                            // in HandleBrowseForFolder; otherwise SaveFiles writes only to the
                            // local folder.
                            if (Globals.Features.UseSAFForImportExport)
                            {
                                BrowseForFolder();
                            }
                            else
                            {
                                SaveFiles();
                            }
                        }
                    }
                },
                RightButtonConfig = new ExportModelDialogConfiguration.ButtonConfig
                {
                    Text = Resources.GetText(Resource.String.AirWare_22606_29987),
                    Action = () =>
                    {
                        Model genericModel = Globals.GlobalModelCache.getSelectedModel();
                        _seletedCheckBoxes = getSelectedModelList();
                        if (_seletedCheckBoxes.Count == 0)
                        {
                            Toast.MakeText(this, GetString(Resource.String.Toast_SelectModel), ToastLength.Short).Show();
                        }
                        else
                        {
                            for (int ite = 0; ite < _seletedCheckBoxes.Count; ite++)
                            {
                                if (genericModel.ModelSlotNumber == (_seletedCheckBoxes[ite].Key))
                                {
                                    isActiveModelExist = true;
                                }
                            }
                            if (isActiveModelExist)
                            {
                                SaveCurrentModel();
                            }
                            // Writes the local files, then opens the share chooser; no folder
                            // picker is involved.
                            ExportFiles();
                        }
                    }
                }
            };
        }
        #endregion

        #region Getters
        /// <summary>
        /// 0 for the ISPM format, 1 for legacy .sollaza, which is offered only when
        /// LegacySOLLAZAExportSupported is set. Read once per model inside ExportFilesInBkg.
        /// </summary>
        public int FileExtension
        {
            get { return _fileTypeSpinner.SelectedItem.Value; }
        }
        #endregion
        #region Methods
        #region Selected checkboxes
        /// <summary>
        /// Walks modelListItems in order and pairs configuration[i].Id with the text of each
        /// checked box. The index lines up only because setupCheckBox adds one box per
        /// configuration entry in the same order. With slots 4, 7 and 9 and the last two boxes
        /// checked, the result is (7, name) and (9, name). An empty result makes the callers show
        /// the select-a-model toast.
        /// </summary>
        public List<KeyValuePair<int, String>> getSelectedModelList()
            {
            Model genericModel = Globals.GlobalModelCache.getSelectedModel();
            LinearLayout ll = FindViewById<LinearLayout>(Resource.Id.modelListItems);
            List<KeyValuePair<int, String>> _seletedCheckBoxes = new List<KeyValuePair<int, string>>();
            {
                for (int i = 0; i < ll.ChildCount; i++)
                {
                    Android.Views.View iview = ll.GetChildAt(i);
                    
                    // The box is looked up again by its id, 100 plus its index, across the whole
                    // view tree.
                    CheckBox chk = FindViewById<CheckBox>(iview.Id);
                    if (chk != null)
                    {
                        if ((chk.Checked))
                        {
                            _seletedCheckBoxes.Add(new KeyValuePair<int, string>(configuration[i].Id, chk.Text));
                        }
                    }
                }
                return _seletedCheckBoxes;
            }
        }
        #endregion
        #region OnCreate
        /// <summary>
        /// Returns before any setup when the splash has not started, so no content is set. Order
        /// matters: ButtonClickHandlers must exist before SetupButton runs, and FindControls must
        /// find the spinner and create ChKSeleceAll before InitializeSpinners and setupCheckBox use
        /// them.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (!Globals.IsSplashStarted)
            {
                return;
            }
            ButtonClickHandlers = new Dictionary<int, System.EventHandler>();
            RequestWindowFeature(WindowFeatures.NoTitle);
            SetContentView(Resource.Layout.ExportMultipleModelsActivity);
            Window.SetLayout(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            // ConvertModelToMenuItem reads _selectedModel to flag the active model, so it is set
            // before the list is built.
            _selectedModel = Globals.GlobalModelCache.getSelectedModel();
            FindControls();
            InitializeSpinners();
            SetupDialogFromConfiguration();

        }
        #endregion

        #region Checkbox Title Color
        /// <summary>
        /// Style applied through a ContextThemeWrapper to every checkbox; the dark variant is used
        /// for any non-Light theme.
        /// </summary>
        protected int ChkBoxStyle()
        {
            if (Globals.Theme != AppTheme.Light)
            {
                return Resource.Style.AirWareCheckBox_dark;
            }
            else
            {
                return Resource.Style.AirWareCheckBox;
            }
        }

        #endregion

        #region Checkbox Text Color
        /// <summary>
        /// Returns a colour resource id that callers resolve with ContextCompat.GetColor; white for
        /// any non-Light theme.
        /// </summary>
        protected int ChkBoxTxtColor()
        {
            if (Globals.Theme != AppTheme.Light)
            {
                return Resource.Color.White;
            }
            else
            {
                return Resource.Color.TextDarkGrey;
            }
        }

        #endregion

        #region Find Controller
        /// <summary>
        /// The spinner and the select-all box are created or found here, so later steps must run
        /// after this.
        /// </summary>
        private void FindControls()
        {
            _fileTypeSpinner = FindViewById<AirWareSpinner>(Resource.Id.fileExtentionModeSpinner);
            // The spinner and the fixed format text are mutually exclusive, and exactly one is
            // shown depending on LegacySOLLAZAExportSupported.
            _fileTypeSpinner.Visibility = Globals.Features.LegacySOLLAZAExportSupported ? ViewStates.Visible : ViewStates.Gone;

            // CheckBOx Creation

            var contextThemeWrapper = new ContextThemeWrapper(this.ApplicationContext, ChkBoxStyle());
            // Built on the application context wrapped with the checkbox style, the same as the
            // model boxes.
            ChKSeleceAll = new CheckBox(contextThemeWrapper);
            ChKSeleceAll.Text = Resources.GetString(Resource.String.AirWare_524789_52478);
            ChKSeleceAll.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
            ChKSeleceAll.Visibility = ViewStates.Visible;
            ChKSeleceAll.Id = Resource.Id.ChKSeleceAll;
            ChKSeleceAll.Click += ChKSeleceAll_Click;
            ChKSeleceAll.SetTextColor(new Color(ContextCompat.GetColor(this, ChkBoxTxtColor())));

            _fileModeText = FindViewById<TextView>(Resource.Id.fileExtentionTypeText);
            _fileModeText.Visibility = Globals.Features.LegacySOLLAZAExportSupported ? ViewStates.Gone : ViewStates.Visible;

            LinearLayout ll = FindViewById<LinearLayout>(Resource.Id.ChKSeleceAllLayout);
            ll.AddView(ChKSeleceAll);
        }
        #endregion

        #region ChkSelectALL
        /// <summary>
        /// Copies the select-all state to every child of modelListItems. Each child is cast to
        /// CheckBox, which holds because setupCheckBox adds only checkboxes there.
        /// </summary>
        private void ChKSeleceAll_Click(object sender, EventArgs e)
        {
            if (ChKSeleceAll.Checked)
            {
                LinearLayout ll = FindViewById<LinearLayout>(Resource.Id.modelListItems);

                for (int i = 0; i < ll.ChildCount; i++)
                {
                    CheckBox chkListAll = (CheckBox)ll.GetChildAt(i);
                    chkListAll.Checked = true;
                }
            }
            else
            {
                LinearLayout ll = FindViewById<LinearLayout>(Resource.Id.modelListItems);

                for (int i = 0; i < ll.ChildCount; i++)
                {
                    CheckBox chkListAll = (CheckBox)ll.GetChildAt(i);
                    chkListAll.Checked = false;
                }
            }
        }
        #endregion

        #region Initialize Spinners
        /// <summary>
        /// Value 0 is the ISPM option and, under LegacySOLLAZAExportSupported, value 1 is .sollaza.
        /// FileExtension returns these values and ExportFilesInBkg branches on them.
        /// </summary>
        private void InitializeSpinners()
        {
            var fileTypeItems = new Dictionary<string, int>
            {
                { Resources.GetString(Resource.String.AirWare_82797_103804), 0 }
            };

            // Add SOLLAZA option only if the feature is supported
            if (Globals.Features.LegacySOLLAZAExportSupported)
            {
                fileTypeItems.Add(Resources.GetString(Resource.String.AirWare_82797_103803), 1);
            }
            _fileTypeSpinner.Title = Resources.GetString(Resource.String.Select_export_file_extension);
            _fileTypeSpinner.SetOptions(fileTypeItems, true);
        }
        #endregion


        #region Dialog Setup
        /// <summary>
        /// Applies GetDialogConfiguration to the views, builds the model checkboxes, and hides the
        /// divider when either side button is hidden.
        /// </summary>
        protected void SetupDialogFromConfiguration()
        {
            var config = GetDialogConfiguration();

            var titleTextView = FindViewById<TextView>(Resource.Id.DialogTitle);
            titleTextView.Text = config.TitleText;

            var messageTextView = FindViewById<TextView>(Resource.Id.DialogMessage);
            messageTextView.Text = config.MessageText;
            
            SetupButton(Resource.Id.DialogButtonLeft, config.LeftButtonConfig);
            SetupButton(Resource.Id.DialogButtonCenter, config.CenterButtonConfig);
            SetupButton(Resource.Id.DialogButtonRight, config.RightButtonConfig);

            setupCheckBox(config.checkbox,config.MakeInvisible);
            var divider = FindViewById<View>(Resource.Id.DialogButtonDivider);
            divider.Visibility = ShouldHideDivider() ? ViewStates.Gone : ViewStates.Visible;
        }
        #endregion

        #region Checkbox Dynamic
        /// <summary>
        /// Builds configuration from non-template models that pass _customModelFilterCondition,
        /// ordered by SortOrder. It then adds one themed checkbox per entry with id 100 plus its
        /// index, so three models get 100, 101 and 102. Select-all is hidden when there is exactly
        /// one model. If adding the boxes throws, a toast is posted to the UI thread instead.
        /// </summary>
        private void setupCheckBox(ExportModelDialogConfiguration.checkBoxConfig checkbox, String makeInvisible)
        { 
            var contextThemeWrapper = new ContextThemeWrapper(this.ApplicationContext, ChkBoxStyle());
            configuration = (from model in 
                             GetAllModels().Where(_customModelFilterCondition).OrderBy(x => x.SortOrder)
                             select ConvertModelToMenuItem(model))
                            .ToArray();
            int i = 0;
            LinearLayout ll = FindViewById<LinearLayout>(Resource.Id.modelListItems);
            try
            {
                if (configuration.Length == 1)
                {
                    ChKSeleceAll.Visibility = ViewStates.Gone;
                }
                else
                {
                    ChKSeleceAll.Visibility = ViewStates.Visible;
                }
                for (i = 0; i < configuration.Length; i++)
                {
                    CheckBox chk = new CheckBox(contextThemeWrapper);
                    chk.Text = configuration[i].Title;
                    chk.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
                    // GetDialogConfiguration passes "NO", which is non-empty, so the boxes are
                    // shown.
                    chk.Visibility = String.IsNullOrEmpty(makeInvisible) ? ViewStates.Gone : ViewStates.Visible;
                    chk.Id = 100 + i;

                    chk.SetTextColor(new Color(ContextCompat.GetColor(this, ChkBoxTxtColor())));
                    ll.AddView(chk);
                }

            }
            catch (Exception)
            {
                Application.SynchronizationContext.Post(_ =>
                {
                    {
                        Toast.MakeText(this, GetString(Resource.String.Toast_ExportNoModelDialog), ToastLength.Long).Show();
                    }
                }, null);

            }
        }

        #endregion

        #region Dialog Button Setup
        /// <summary>
        /// Sets the text, replaces the click handler, and hides the button when its text is empty.
        /// The handler stored for this id is removed first, so setting up the same button again
        /// does not run the action twice.
        /// </summary>
        private void SetupButton(int buttonResourceId, ExportModelDialogConfiguration.ButtonConfig configuration)
        {
            var button = FindViewById<Button>(buttonResourceId);
            button.Text = configuration.Text;
            if (ButtonClickHandlers.ContainsKey(buttonResourceId))
            {
                button.Click -= ButtonClickHandlers[buttonResourceId];
            }
            ButtonClickHandlers[buttonResourceId] = (sender, args) =>
            {
                configuration.Action();
            };

            button.Click += ButtonClickHandlers[buttonResourceId];
            button.Visibility = string.IsNullOrEmpty(button.Text) ? ViewStates.Gone : ViewStates.Visible;

        }
        #endregion

        #region Should Hide Dialog?
        /// <summary>
        /// The divider sits between the side buttons, so it goes when either one is hidden.
        /// </summary>
        private bool ShouldHideDivider()
        {
            var leftButton = FindViewById<Button>(Resource.Id.DialogButtonLeft);
            var rightButton = FindViewById<Button>(Resource.Id.DialogButtonRight);
            return leftButton.Visibility == ViewStates.Gone || rightButton.Visibility == ViewStates.Gone;
        }
        #endregion
        #endregion

        #region FileParsing
        /// <summary>
        /// Turns each local path into a parcelable URI for the share intent. From API 23 on it is a
        /// FileProvider content URI, whose authority must match a provider declared in the
        /// manifest; before that it is a file URI. A null list yields an empty result.
        /// </summary>
        public static List<IParcelable> ProcessFile(Context context, List<string> filepaths)
        {

            List<IParcelable> Uris = new List<IParcelable>();
            filepaths?.ForEach(file =>
            {
                Java.IO.File newFile = new Java.IO.File(file);
                IParcelable contentUri;

                if ((int)Android.OS.Build.VERSION.SdkInt >= 23)
                {
                    contentUri = FileProvider.GetUriForFile(context, "com.talmetor.SyvaniaAirWare.fileprovider", newFile);
                }
                else
                {
                    contentUri = Android.Net.Uri.FromFile(newFile);
                }
                Uris.Add(contentUri);
            });
            return Uris;
        }
        #endregion

        /// <summary>
        /// Every cached model except templates.
        /// </summary>
        protected IEnumerable<Model> GetAllModels()
        {
            return Globals.GlobalModelCache.getAllModels().Where(X => X.IsTemplete == false);
        }

        /// <summary>
        /// Maps a model to a list entry: the slot number becomes Id, which getSelectedModelList
        /// later returns as the key. The name becomes the checkbox text, and IsSelected marks the
        /// active model.
        /// </summary>
        protected virtual MenuItemWithTitlesAndDrawables ConvertModelToMenuItem(Model m)
        {
            var mi = (MenuItemWithTitlesAndDrawables)Activator.CreateInstance(MenuItemType);
            mi.Id = m.ModelSlotNumber;
            mi.Title = m.Name;
            mi.Image = m.Image;
            mi.LeftDrawable = Util.ModelImageResourceNames.FindImage(m.Image);
            mi.RightDrawable = Resource.Drawable.icon_chevron;
            mi.IsSelected = _selectedModel != null && _selectedModel.ModelSlotNumber == m.ModelSlotNumber;
            return mi;
        }

        #region Export
        /// <summary>
        /// Runs on a worker thread and writes one file per checked model. A failure for one model
        /// is caught, reported by a toast posted to the UI thread, and the loop moves on. After
        /// each model the bar is set to workDone * 100 / totalWork with integer division, so three
        /// models give 33, 66, 100. totalWork is non-zero because both buttons stop when nothing is
        /// checked.
        /// </summary>
        private void ExportFilesInBkg(global::Android.Net.Uri selectedFolder)
        {
            _exportDirectoryPath = System.IO.Path.Combine(Globals.DownloadsPath, "AirWare");

            // create the export directory
            try
            {
                if (!Directory.Exists(_exportDirectoryPath))
                {
                    Directory.CreateDirectory(_exportDirectoryPath);
                }
            }
            catch (Exception)
            {
                // If the folder cannot be created, the failure goes to the caller, which dismisses
                // progress and finishes without reporting files.
                throw;
            }
            int workDone = 0;
            int totalWork = _seletedCheckBoxes.Count;
            // A fresh list each run, so the share intent lists only files from this export.
            _filepaths = new List<String>();
            foreach (KeyValuePair<int, String> item in _seletedCheckBoxes)
            {

                string ispmfileContents = "";
                String fileExportPath = "";
                try
                {
                    // The key is the slot number taken from configuration.
                    Model currentModel = Globals.GlobalModelCache.getModel(item.Key);
                    // Spinner value 0 is the ISPM format written as .ispm. Any other value, which
                    // can only be 1 and only when LegacySOLLAZAExportSupported is set, takes the
                    // legacy .sollaza path.
                    if (FileExtension == 0)
                    {
                        // Image bytes are read from the internal image path only when Image equals
                        // Id; otherwise ToISPM gets an ImgFileContents whose Data is left unset.
                        ImgFileContents _height = new ImgFileContents();
                        if (currentModel.Image.Equals(currentModel.Id))
                        {
                            string imgPath = AirWare.UI.Util.Utils.GetInternalImagePath(currentModel.Id);
                            _height.Data = File.ReadAllBytes(imgPath);
                        }
                        ispmfileContents = ToISPM(currentModel, _height, Globals.Features.Generator); // Build ISPM file.

                        // GetCleanExportFilename supplies the base name, and the extension is
                        // added here.
                        var fileName = GetCleanExportFilename(currentModel);
                        fileExportPath = System.IO.Path.Combine(_exportDirectoryPath, fileName + ".ispm");
                    }
                    else
                    {
                        // Cleared first so a flag left from an earlier model does not count for
                        // this one. The subscription routes export progress events to
                        // OnProgressEvent.
                        fileFormattingComplete = false;
                        var subscription = Globals.cpEvents.GetExportProgressObservable().Subscribe((OnProgressEvent));
                        // Center tones are applied before ExportLegacyModelFile, which receives
                        // the model's raw and alternative trim caches and its name.
                        ModelUseCaseBase.ApplyCenterTonesToCP(currentModel);
                        int retVal = Globals.ixCp.ExportLegacyModelFile(currentModel.RawCache, currentModel.alternativeTrimCache, currentModel.Name);
                        // Waits at most 100 milliseconds for OnProgressEvent to set the flag.
                        // Success needs both a zero return value and the flag; otherwise a failure
                        // toast is posted and fileExportPath stays empty.
                        System.Threading.SpinWait.SpinUntil(() => fileFormattingComplete, 100);
                        if ((retVal == 0) && fileFormattingComplete)
                        {
                            ispmfileContents = System.Text.Encoding.UTF8.GetString(_exportedFileBytes);
                            // Removes 17 characters starting at index 11, so characters 11 through
                            // 27 go. This throws when the text is shorter than 28 characters, and
                            // the catch below reports it.
                            ispmfileContents = ispmfileContents.Remove(11, 17);//match with ISPM file
                            var fileName = GetCleanExportFilename(currentModel);

                            fileExportPath = System.IO.Path.Combine(_exportDirectoryPath, fileName + ".sollaza");
                        }
                        else
                        {
                            Application.SynchronizationContext.Post(_ =>
                            {
                                SollazaLogger.WriteLine("Failed ");
                                Toast.MakeText(this, "File Parsing Error..!", ToastLength.Short).Show();
                            }, null);
                        }
                        // Disposing stops further events for this model from reaching
                        // OnProgressEvent.
                        if (subscription != null)
                        {
                            subscription.Dispose();
                        }
                    }
                    // Only non-empty paths are kept for sharing. With an empty path, the
                    // StreamWriter below throws and the catch reports it, so nothing is written
                    // for that model.
                    if (!String.IsNullOrEmpty(fileExportPath))
                    {
                        _filepaths.Add(fileExportPath); // used for Share option for even normal phones.
                    }
                    StreamWriter resultFile = new StreamWriter(fileExportPath);// Create the file.
                    resultFile.Write(ispmfileContents);
                    resultFile.Flush();
                    resultFile.Close();

                    ////////////////Saving file to uri using SAF
                    if (Globals.Features.UseSAFForImportExport && selectedFolder != null)
                    {
                        // Runs only with SAF and a folder from HandleBrowseForFolder. The same
                        // text goes into that folder under the local file's name, in addition to
                        // the local copy written above.
                        FileInfo file = new FileInfo(fileExportPath);
                        using (var storage = SafStorgeProvider.CreateStorage(this, selectedFolder))
                        using (var targetStream = storage.OpenStreamWrite(file.Name, true))
                        {
                            StreamWriter resultFileToDisk = new StreamWriter(targetStream);
                            resultFileToDisk.Write(ispmfileContents);
                            resultFileToDisk.Flush();
                            resultFileToDisk.Close();
                        }
                    }
                }
                catch (Exception err)
                {
                    // The toast names the failed model by its checkbox text.
                    Application.SynchronizationContext.Post(_ =>
                    {
                        SollazaLogger.WriteLine("Parsing Error... " + err.Message);
                        Toast.MakeText(this, "File Parsing Error..! at " + item.Value + "---" + err.Message, ToastLength.Short).Show();
                    }, null);
                }

                workDone++;
                int progress = workDone * 100 / totalWork;

                AirWare.UI.Util.BusyIndicator.UpdateProgressBar(progress);
            }
        }

        /// <summary>
        /// Async void entry for the Export button. It shows the bar on the UI thread, runs
        /// ExportFilesInBkg without a folder on a worker, and continues on the UI thread after the
        /// await to share the files. An exception out of the worker, such as a folder creation
        /// failure, dismisses the bar and closes the activity without sharing.
        /// </summary>
        private async void ExportFiles()
        {
            // blocking call to show progress in UI thread.
            AirWare.UI.Util.BusyIndicator.ShowHorizontalBusyIndicator(this, Android.App.Application.Context.Resources.GetString(Resource.String.Export_Models), "Please wait...");
            AirWare.UI.Util.BusyIndicator.UpdateProgressBar(0);
            try
            {
                await Task.Run(() =>
                {
                    ExportFilesInBkg(null);
                });
            }
            catch (Exception)
            {
                AirWare.UI.Util.BusyIndicator.DismissHorizontalBusyIndicator();
                Finish();
                return;
            }

            AfterExportFilesInBkgFinished();
        }

        private void AfterExportFilesInBkgFinished()
        {
            List<IParcelable> Uris = new List<IParcelable>();
            // Starts from the launching intent's action, which SetAction then replaces.
            Intent shareIntent = new Intent(this.Intent.Action);
            AirWare.UI.Util.BusyIndicator.UpdateProgressBar(100);
            AirWare.UI.Util.BusyIndicator.DismissHorizontalBusyIndicator();
            Uris = ProcessFile(this, _filepaths);
            if ((int)Android.OS.Build.VERSION.SdkInt >= 23)
            {
                shareIntent.SetAction(Intent.ActionSendMultiple);
                shareIntent.PutParcelableArrayListExtra(Intent.ExtraStream, Uris);
                shareIntent.SetType("*/*");
                shareIntent.AddFlags(ActivityFlags.GrantReadUriPermission);
                shareIntent.AddFlags(ActivityFlags.GrantWriteUriPermission);
            }
            else
            {
                shareIntent.SetAction(Intent.ActionSendMultiple);
                shareIntent.PutParcelableArrayListExtra(Intent.ExtraStream, Uris);
                shareIntent.SetType("*/*");
            }
            StartActivity(Intent.CreateChooser(shareIntent, "Export with"));
            Finish();
            _filepaths = null;
        }

        /// <summary>
        /// Receives the result of the folder picker started by BrowseForFolder. On Ok it exports
        /// with that folder, writing each file locally and into the folder; an exception only
        /// dismisses the bar. The activity finishes in every case, including when the picker is
        /// cancelled.
        /// </summary>
        protected override async void HandleBrowseForFolder(Result resultCode, Android.Net.Uri selectedFolder)
        {
            if (resultCode == Result.Ok)
            {
                try
                {
                    // blocking call to show progress in UI thread.
                    AirWare.UI.Util.BusyIndicator.ShowHorizontalBusyIndicator(this, Android.App.Application.Context.Resources.GetString(Resource.String.Save_To_Disk), "Please wait...");
                    AirWare.UI.Util.BusyIndicator.UpdateProgressBar(0);
                    await Task.Run(() =>
                    {
                        ExportFilesInBkg(selectedFolder);
                    });
                    AfterSaveFilesInBkgWithSAFFinished();
                }
                catch (Exception)
                {
                    AirWare.UI.Util.BusyIndicator.DismissHorizontalBusyIndicator();
                }
                Finish();
            }
            else
            {
                Finish();
            }
        }
        /// <summary>
        /// UI-thread follow-up for the SAF save: it closes the bar and the activity, and builds no
        /// share intent.
        /// </summary>
        private void AfterSaveFilesInBkgWithSAFFinished()
        {
            AirWare.UI.Util.BusyIndicator.UpdateProgressBar(100);
            AirWare.UI.Util.BusyIndicator.DismissHorizontalBusyIndicator();
            Finish();
            _filepaths = null;
        }
        /// <summary>
        /// Same flow as ExportFiles, but after the worker it reports the local folder instead of
        /// sharing.
        /// </summary>
        private async void SaveFiles()
        {
            // blocking call to show progress in UI thread.
            AirWare.UI.Util.BusyIndicator.ShowHorizontalBusyIndicator(this, Android.App.Application.Context.Resources.GetString(Resource.String.Save_To_Disk), "Please wait...");
            AirWare.UI.Util.BusyIndicator.UpdateProgressBar(0);
            try
            {
                await Task.Run(() =>
                {
                    ExportFilesInBkg(null);
                });
            }
            catch (Exception)
            {
                AirWare.UI.Util.BusyIndicator.DismissHorizontalBusyIndicator();
                Finish();
                return;
            }

            AfterSaveFilesInBkgFinished();

        }

        /// <summary>
        /// Shows the local folder from _exportDirectoryPath in a long toast before finishing.
        /// </summary>
        private void AfterSaveFilesInBkgFinished()
        {
            AirWare.UI.Util.BusyIndicator.UpdateProgressBar(100);
            AirWare.UI.Util.BusyIndicator.DismissHorizontalBusyIndicator();

            string strMessage = this.Resources.GetString(Resource.String.Files_saved_to);
            string msg = strMessage + _exportDirectoryPath;
            Toast.MakeText(this, msg, ToastLength.Long).Show();
            Finish();
            _filepaths = null;
        }
        #endregion

        /// <summary>
        /// Called before writing when the active model is among the checked ones. CopyCacheToModel
        /// is given the selected model and the generic model, then HandleUpdateModelFile updates
        /// the selected model's file, so the export works from that saved state.
        /// </summary>
        private void SaveCurrentModel()
        {
            Model selectedModel = Globals.GlobalModelCache.getSelectedModel();
            ModelUtils.CopyCacheToModel(selectedModel, Globals.GetGenericModel(), true);
            Util.Utils.HandleUpdateModelFile(this, selectedModel);
        }


        #region OnProgressEvent Listner
        /// <summary>
        /// Subscribed only while one legacy export runs. Progress is multiplied by 100, so 1.0
        /// gives 100. At 100 or more with ErrStatus 0, the file data is copied only when it is
        /// longer than one byte, and the completion flag is set either way.
        /// </summary>
        private void OnProgressEvent(ExportProgressEvent progressEvent)
        {

            float progress = 100.0f * (float)progressEvent.Progress;

            if (progress >= 100 && (progressEvent.ErrStatus == 0))
            {
                int iFileSize = progressEvent.FileData.Length;

                if (iFileSize > 1)
                {
                    _exportedFileBytes = new byte[iFileSize];

                    Array.Copy(progressEvent.FileData, _exportedFileBytes, iFileSize);

                }
                // Set after the copy, so the waiting worker cannot see the flag before the bytes.
                fileFormattingComplete = true;
            }
        }
        #endregion
    }
}
