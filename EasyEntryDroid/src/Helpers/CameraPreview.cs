/*
 * A view group that holds the camera preview as its only child and letterboxes it to the camera's
 * aspect ratio. The scanner calls GetBestCameraResolution with the supported sizes; the chosen
 * size is stored in screen orientation, and a new layout pass is requested. OnMeasure then shrinks
 * the child and OnLayout centres it along the axis where the view's aspect ratio is larger than
 * the preview's. Until a size has been chosen, the child is measured and laid out with no
 * letterboxing.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using ZXing.Mobile;

namespace EasyEntry.Droid.Helpers
{
    public class CameraPreview : ViewGroup
    {
        /// <summary>
        /// Stored in screen orientation, so width and height are swapped in portrait; null until
        /// GetBestCameraResolution runs.
        /// </summary>
        private CameraResolution _previewSize;

        public CameraPreview(Context context) : base(context)
        {
        }

        public CameraPreview(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        /// <summary>
        /// Camera sizes are listed in landscape terms, so in portrait the measured sides are
        /// swapped before matching. For a portrait view of 720x1280 the match uses 1280x720; a
        /// chosen 1280x720 is returned to the camera as is but stored as 720x1280 for layout.
        /// </summary>
        public CameraResolution GetBestCameraResolution(IList<CameraResolution> previewSizes)
        {
            var width = MeasuredWidth;
            var height = MeasuredHeight;
            if(!IsScreenOrientationLandscape())
            {
                width = MeasuredHeight;
                height = MeasuredWidth;
            }

            var optimalSize = GetOptimalPreviewSize(previewSizes, width, height);
            if (IsScreenOrientationLandscape())
            {
                _previewSize = new CameraResolution { Width = optimalSize.Width, Height = optimalSize.Height };
            }
            else
            {
                _previewSize = new CameraResolution { Width = optimalSize.Height, Height = optimalSize.Width };
            }
            
            // Triggers OnMeasure and OnLayout again so the new size is applied.
            RequestLayout();
            return optimalSize;
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {           
            base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
            SetMeasuredDimension(MeasuredWidth, MeasuredHeight);

            var msw = 0;
            var msh = 0;


            // The view expects exactly one child, the preview surface.
            var singleChild = GetChildAt(0);
            if (_previewSize != null)
            {
                var previewWidth = _previewSize.Width;
                var previewHeight = _previewSize.Height;
                var width = MeasuredWidth;
                var height = MeasuredHeight;

                // Cross-multiplying compares aspect ratios without division: true when the view is
                // wider than the preview. For a 1000x500 view and a 640x480 preview, 480000 >
                // 320000, so scaledChildWidth = 640*500/480 = 666 and msw = (1000-666)/2*2 = 334.
                if (width * previewHeight > height * previewWidth)
                {
                    var scaledChildWidth = previewWidth * height / previewHeight;
                    // Halving and doubling rounds the margin down to an even number, so it splits
                    // evenly between the two sides.
                    msw = (width - scaledChildWidth) / 2 * 2;
                }
                else
                {
                    var scaledChildHeight = previewHeight * width / previewWidth;
                    msh = (height - scaledChildHeight) / 2 * 2;
                }
            }

            // The margins are passed as padding, so the child is measured at the view size minus
            // msw or msh.
            singleChild.Measure(
                  GetChildMeasureSpec(widthMeasureSpec, msw, singleChild.LayoutParameters.Width),
                  GetChildMeasureSpec(heightMeasureSpec, msh, singleChild.LayoutParameters.Height));
        }

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            var singleChild = GetChildAt(0);
            var width = r - l;
            var height = b - t;

            if (_previewSize != null)
            {
                var previewWidth = _previewSize.Width;
                var previewHeight = _previewSize.Height;
                // Same ratio test as in OnMeasure, so the layout agrees with the measured size.
                if (width * previewHeight > height * previewWidth)
                {
                    var scaledChildWidth = previewWidth * height / previewHeight;
                    // Centres horizontally: with the numbers above the child spans 167 to 833 at
                    // full height.
                    singleChild.Layout((width - scaledChildWidth) / 2, 0,
                        (width + scaledChildWidth) / 2, height);
                }
                else
                {
                    var scaledChildHeight = previewHeight * width / previewWidth;
                    singleChild.Layout(0, (height - scaledChildHeight) / 2,
                        width, (height + scaledChildHeight) / 2);
                }
            }
            else
            {
                // With no size chosen yet, the child sits at the top left at its measured size.
                singleChild.Layout(0, 0, singleChild.MeasuredWidth, singleChild.MeasuredHeight);
            }

        }

        /// <summary>
        /// First pass: among sizes whose aspect ratio is within 0.1 of w/h, take the one whose
        /// height is closest to h. If none qualifies, the second pass ignores the ratio and only
        /// takes the closest height. Strict comparisons keep the first of equal candidates. For a
        /// target of 1280x720 (ratio 1.78), 640x480 (ratio 1.33) is skipped and 1280x720 wins with
        /// a difference of 0. Returns null when sizes is null.
        /// </summary>
        private CameraResolution GetOptimalPreviewSize(IList<CameraResolution> sizes, int w, int h)
        {
            double targetRatio = (double)w / h;
            if (sizes == null)
            {
                return null;
            }

            CameraResolution optimalSize = null;
            double minDiff = Double.MaxValue;



            var targetHeight = h;

            foreach (var size in sizes)
            {
                var ratio = (double)size.Width / size.Height;
                if (Math.Abs(ratio - targetRatio) > 0.1) continue;
                if (Math.Abs(size.Height - targetHeight) >= minDiff) continue;
                optimalSize = size;
                minDiff = Math.Abs(size.Height - targetHeight);
            }
            if (optimalSize == null)
            {
                minDiff = Double.MaxValue;
                foreach (var size in sizes)
                {
                    if (Math.Abs(size.Height - targetHeight) >= minDiff) continue;
                    optimalSize = size;
                    minDiff = Math.Abs(size.Height - targetHeight);
                }
            }
            return optimalSize;
        }

        private bool IsScreenOrientationLandscape()
        {
            return this.Resources.Configuration.Orientation == Android.Content.Res.Orientation.Landscape;
        }
    }
}
