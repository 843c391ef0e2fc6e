/*
 * Plain data holder for the dialog's text and buttons: each ButtonConfig pairs a label with the
 * action it runs, and IsLongClickEnable selects long-press mode for the right button.
 */
using System;

namespace AirWare.UI.Views.Dialogs
{
	public class DialogConfiguration
	{
		public string TitleText { get; set; }
		public string SubtitleText { get; set; }
		public string MessageText { get; set; }
		public string LongPressWarningText { get; set; }

		public ButtonConfig LeftButtonConfig { get; set; }
		public ButtonConfig RightButtonConfig { get; set; }

		public bool IsLongClickEnable { get; set; }

		public class ButtonConfig
		{
			public string Text { get; set; }
			public Action Action { get; set; }
		}
	}
}
