/*
 * Extends SeekBar's progress-changed arguments with an extra ProgressDelta integer, which the
 * constructor sets once and outside code can read but not change.
 */
using System;
using Android.Content;
using Android.Content.Res;
using Android.Util;
using Android.Widget;
using Java.Lang;
using Math = System.Math;
using System.Reactive.Subjects;

namespace AirWare.UI.Controls
{
    internal class AirWareProgressChangedEventArgs : SeekBar.ProgressChangedEventArgs
    {
        public AirWareProgressChangedEventArgs(SeekBar seekBar, int progress, bool fromUser, int progressDelta) : base(seekBar, progress, fromUser)
        {
            ProgressDelta = progressDelta;
        }
        
        public int ProgressDelta { get; private set; }
    }
}
