/*
 * Resizes a SurfaceView so a video fits inside a stored window size while keeping the video's
 * width-to-height ratio. OrigWidth and OrigHeight hold that window size and must be set before
 * SetAspectFixed is called, which writes the new size into the view's layout parameters and
 * redraws it.
 */
using Android.Media;
using Android.Views;
using Android.Widget;

namespace Expriment2.Droid
{
	public class AspectRatio
	{
		private int _origWidth;
		private int _origHeight;

		public int OrigWidth
		{
			get { return _origWidth; }
			set { _origWidth = value; }
		}

		public int OrigHeight
		{
			get { return _origHeight; }
			set { _origHeight = value; }
		}

		public void SetAspectFixed(SurfaceView surfaceView, MediaPlayer mediaPlayer)
		{
			RelativeLayout parent = (RelativeLayout)surfaceView.Parent;

			int winWidth = this.OrigWidth;
			int winHeight = this.OrigHeight;

			float videoWidth = mediaPlayer.VideoWidth;
			float videoHeight = mediaPlayer.VideoHeight;

			// With no reported video size, the window size is used instead, so both ratios are 1
			// and the surface fills the window.
			if (videoWidth == 0 && videoHeight == 0)
			{
				videoWidth = this.OrigWidth;
				videoHeight = this.OrigHeight;
			}

			// The smaller of these two scales limits the fit.
			float ratioH = winWidth / videoWidth;
			float ratioV = winHeight / videoHeight;
			float ratioVideo = videoWidth / videoHeight;

			var surfaceLayoutParameters = surfaceView.LayoutParameters;

			// Fits the video inside the window. Example: a 1000x500 window with 1920x1080 video
			// gives ratioH 0.52 and ratioV 0.46, so the size becomes 888 by 500.
			if (ratioH > ratioV)
			{
				surfaceLayoutParameters.Width = (int)(winHeight * ratioVideo);
				surfaceLayoutParameters.Height = winHeight;
			}
			else
			{
				surfaceLayoutParameters.Width = winWidth;
				surfaceLayoutParameters.Height = (int)(winWidth / ratioVideo);
			}

			surfaceView.LayoutParameters = surfaceLayoutParameters;
			surfaceView.Invalidate();
		}
	}
}
