/*
 * A thin separator view. Once, in the constructor, it inflates its layout into itself and gives
 * the rule's inner frame a separator colour background.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace AirWare.UI.Controls
{
    public class HorizontalRuleControl : FrameLayout
    {
        public HorizontalRuleControl(Context context, Android.Util.IAttributeSet attrs)
            : base(context, attrs)
        {
            InitializeViews(context);
        }

        private void InitializeViews(Context context)
        {
            LayoutInflater inflater = (LayoutInflater)context.GetSystemService(Context.LayoutInflaterService);
            View view = inflater.Inflate(Resource.Layout.HorizontalRuleControl, this as ViewGroup);

            int background = Globals.Theme == AppTheme.Light ? Resource.Color.separatorMiddle : Resource.Color.separatorMiddle;

            // The rule's look comes from this inner frame's background, not from the control's own
            // background.
            FrameLayout ruleLayout = view.FindViewById<FrameLayout>(Resource.Id.RuleLayout);
            ruleLayout.SetBackgroundResource(background);
        }
    }
}
