/*
 * Shows one telemetry macro as three left-aligned text rows: a bold sensor title, a display name
 * and the current value with its unit. The constructor resolves the title and name once from the
 * telemetry attributes and switches to battery mode for the transmitter battery percent and volts
 * macros. ProcessTelemetry rebuilds the value string on each call and redraws only when it
 * changed, while OnSizeChanged scales the fonts to the height and re-truncates the strings to the
 * width. After disposal those methods and OnDraw do nothing.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Shared.StorageModels.Telemetry.Configuration;
using Shared.ViewModels;
using Square.Picasso;

namespace AirWare.UI.Controls.Telemetry
{
    public class TelemetryTextView : TelemetryView
    {
        private bool _isDisposed = false;

        private string _valueText;

        private string _displayTitle;
        private string _displayName;

        private Android.Graphics.Point _namePoint;
        private Android.Graphics.Point _titlePoint;
        private Android.Graphics.Point _valuePoint;

        private Paint _namePaint;
        private Paint _titlePaint;
        private Paint _valuePaint;

        private readonly string _nameText;
        private readonly string _titleText;
        private readonly int _minTextSize;
        private readonly int _maxTextSize;
        private readonly int _internalPadding;
        private readonly int _externalPadding;
        private readonly int _whiteSpace;
        private readonly bool _isBattery;
        private readonly bool _isPercent;
        private readonly string _macro;

        private Util.TelemetryAttributes _attributes;

        public TelemetryTextView(Context context, Shared.ViewModels.SensorConfigurationModel model) : base(context)
        {
            _externalPadding = (int)Resources.GetDimension(Resource.Dimension.StandardMargin);
            _internalPadding = (int)Resources.GetDimension(Resource.Dimension.padding);
            _minTextSize = (int)Resources.GetDimension(Resource.Dimension.SmallerText);
            _maxTextSize = (int)Resources.GetDimension(Resource.Dimension.DoubleStandardText);
            // Vertical space used by padding: the outer margin above and below plus inner padding
            // between rows; the rest of the height is shared among the three text rows.
            _whiteSpace = 2 * _externalPadding + 2 * _internalPadding;

            // The minimum height fits all three rows at the smallest text size.
            int minHeight = _whiteSpace + 3 * _minTextSize;
            MinimumSize = new Android.Util.Size(Util.Utils.dpToPx(133), minHeight);

            _titlePoint = new Android.Graphics.Point(_internalPadding, 0);
            _namePoint = new Android.Graphics.Point(_internalPadding, 0);
            _valuePoint = new Android.Graphics.Point(_internalPadding, 0);

            _namePaint = new Paint(PaintFlags.AntiAlias);
            _namePaint.Color = GetColor(_txtColor);
            _namePaint.TextSize = _minTextSize;

            _valuePaint = new Paint(PaintFlags.AntiAlias);
            _valuePaint.Color = GetColor(_txtColor);
            _valuePaint.TextSize = _minTextSize;

            _titlePaint = new Paint(PaintFlags.AntiAlias);
            _titlePaint.Color = GetColor(_txtColor);
            _titlePaint.SetTypeface(Typeface.Create(Typeface.Default, TypefaceStyle.Bold));

            _macro = model.MacroName;

            // Battery mode is set first and cleared in the final else branch, so it stays on only
            // for the two transmitter battery macros.
            _isBattery = true; 

            _attributes = Util.TelemetryAttributes.GetInstance();
            Util.TelemetryAttributeKeyValue attribute = _attributes.GetValue(_macro);
            _titleText = Util.TelemetryUtils.GetSensorLangValue(attribute.SensorName);
            _nameText = Util.TelemetryUtils.GetSensorLangValue(attribute.DisplayName);
            _valueText = "";
            // A name that begins with the title has that prefix removed, so a title "Temp" with
            // name "Temp 2" shows the name as " 2"; a name equal to the title becomes empty.
            if(_titleText.Equals(_nameText) || _nameText.StartsWith(_titleText))
            {
                _nameText = _nameText.Remove(0, _titleText.Length);
            }            

            if (_macro == Util.TelemetryUtils.TransmitterBattPercentMacro)
            {
                _titleText = Resources.GetString(Resource.String.AirWare_30776_82333);
                _isPercent = true;
            }
            else if (_macro == Util.TelemetryUtils.TransmitterBattVoltsMacro)
            {
                _titleText = Resources.GetString(Resource.String.AirWare_30776_82334);
                _isPercent = false;
            }
            else
            {
                _isBattery = false;
                return;
            }
            
        }


        protected override void Dispose(bool disposing)
        {
            _isDisposed = true;

            base.Dispose(disposing);
        }

        /// <summary>
        /// Returns true, after requesting a redraw, only when the value string differs from the
        /// last stored one.
        /// </summary>
        public override bool ProcessTelemetry()
        {
            bool invalidate = false;
            if(_isDisposed)
            {
                return invalidate;
            }

            Util.TelemetryAttributeKeyValue attribute = _attributes.GetValue(_macro);

            string valueText = _valueText;

            if (_isBattery)
            {
                // The voltage arrives in thousandths and is scaled to volts, so 3700 shows as
                // "3.7V"; percent mode shows the percent with a "%" suffix.
                Util.BatteryUtils.CalcPercent(out int vInt, out int pInt);
                float flVoltage = vInt * 0.001F;
                valueText = _isPercent ? pInt.ToString() + "%" : flVoltage.ToString() + "V";
            }
            else if (attribute.IsValid)
            {
                // A valid attribute with no value shows three dashes without a unit; an invalid
                // attribute keeps the short unit, joined to the dashes with no space.
                valueText = (attribute.Value == null) ? "---" : attribute.Value?.ToString() + " " + attribute.Unit_Short;
            }
            else
            {
                valueText = "---" + attribute.Unit_Short;
            }

            // Truncating before the comparison keeps the stored text in its width-fitted form, so
            // an unchanged value does not cause a redraw.
            TruncateText(ref valueText, _internalPadding, _valuePaint);

            if (!valueText.Equals(_valueText))
            {
                _valueText = valueText;
                invalidate = true;
            }


            if (invalidate)
            {
                Invalidate();
            }

            return invalidate;
        }

        protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
            if(_isDisposed)
            {
                return;
            }

            // Title and name each get 27% of the height left after padding and the value 46%.
            // Example: h 200 with _whiteSpace 40 gives 43 px for title and name and 74 px for the
            // value.
            var titleTextSize = (int)Math.Round((h - _whiteSpace) * 0.27);
            var nameTextSize = (int)Math.Round((h - _whiteSpace) * 0.27);
            var valueTextSize = (int)Math.Round((h - _whiteSpace) * 0.46);

            _width = w;
            _height = h;

            // Baselines stack downward from the top margin, each one text size plus inner padding
            // below the previous, using the sizes from before the clamp below.
            _titlePoint.Y = _externalPadding + titleTextSize;
            _namePoint.Y = _titlePoint.Y + _internalPadding + nameTextSize;
            _valuePoint.Y = _namePoint.Y + _internalPadding + valueTextSize;


            // Only the title and name sizes are held within the min and max text sizes; the value
            // size is used as computed.
            if (titleTextSize < _minTextSize)
            {
                titleTextSize = _minTextSize;
                nameTextSize = _minTextSize;
            }
            else if (titleTextSize > _maxTextSize)
            {
                titleTextSize = _maxTextSize;
                nameTextSize = _maxTextSize;
            }

            _namePaint.TextSize = nameTextSize;
            _valuePaint.TextSize = valueTextSize;
            _titlePaint.TextSize = titleTextSize;

            // Truncation works on copies so the full title and name remain for the next size
            // change.
            _displayName = _nameText;
            _displayTitle = _titleText;

            TruncateText(ref _displayTitle, _internalPadding, _titlePaint);
            TruncateText(ref _displayName, _internalPadding, _namePaint);
            TruncateText(ref _valueText, _internalPadding, _valuePaint);
        }

        protected override void OnDraw(Canvas canvas)
        {
            if(_isDisposed)
            {
                return;
            }

            base.OnDraw(canvas);

            canvas.DrawText(_displayTitle, _titlePoint.X, _titlePoint.Y, _titlePaint);
            canvas.DrawText(_displayName, _namePoint.X, _namePoint.Y, _namePaint);
            canvas.DrawText(_valueText, _valuePoint.X, _valuePoint.Y, _valuePaint);
        }

    }
}
