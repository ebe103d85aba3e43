/*
 * Recolours the seek bar inside an Android MediaController: it finds the framework's own progress
 * view by its resource name, then tints both the bar and its thumb.
 */
using Android.Content.Res;
using Android.Graphics;
using Android.Widget;

namespace VideoPlayer
{
	public static class MediaControllerStyler
	{
		/// <summary>
		/// Tints the transport controls' progress bar and its thumb.
		/// </summary>
		public static void ApplyStyle(MediaController mediaController, Color color)
		{
			int progressId = mediaController.Resources.GetIdentifier("mediacontroller_progress", "id", "android");
			var progress = mediaController.FindViewById<SeekBar>(progressId);
			// A controller without that seek bar is left as it is.
			if (progress != null)
			{
				progress.ProgressTintList = ColorStateList.ValueOf(color);
				progress.ThumbTintList = ColorStateList.ValueOf(color);
			}
		}
	}
}
