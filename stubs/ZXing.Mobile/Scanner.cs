// Stands in for ZXing.Net.Mobile's Android scanner as the app calls it: scanning options, camera resolutions, and the scanner fragment that previews a camera and decodes its frames with ZXing.Net.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Hardware;
using Android.OS;
using Android.Views;

namespace ZXing.Mobile
{
  public class CameraResolution
  {
    public int Width { get; set; }
    public int Height { get; set; }
  }
  public class MobileBarcodeScanningOptions
  {
    public static MobileBarcodeScanningOptions Default => new MobileBarcodeScanningOptions();
    public Func<List<CameraResolution>, CameraResolution> CameraResolutionSelector { get; set; }
    public bool? UseFrontCameraIfAvailable { get; set; }
    public bool? AutoRotate { get; set; }
  }
  public class ZXingScannerFragment : Android.Support.V4.App.Fragment, Camera.IPreviewCallback
  {
    SurfaceView surface;
    Camera camera;
    Action<Result> callback;
    MobileBarcodeScanningOptions options;
    public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) =>
      surface = new SurfaceView(Context);
    public void StartScanning(Action<Result> scanResultCallback, MobileBarcodeScanningOptions options)
    {
      callback = scanResultCallback;
      this.options = options;
      Open();
    }
    // Waits for the layout pass, since the resolution selector sizes the preview to its view.
    void Open()
    {
      if (camera != null || callback == null) return;
      if (surface.Width == 0) { new Handler(Looper.MainLooper).PostDelayed(Open, 50); return; }
      var facing = options.UseFrontCameraIfAvailable == true ? CameraFacing.Front : CameraFacing.Back;
      int id = 0;
      for (int i = Camera.NumberOfCameras - 1; i >= 0; i--)
      {
        var info = new Camera.CameraInfo();
        Camera.GetCameraInfo(i, info);
        if (info.Facing == facing) id = i;
      }
      camera = Camera.Open(id);
      var p = camera.GetParameters();
      // Calls the selector with no null check, so options without one throw here, whereas
      // ZXing.Net.Mobile then picks a preview size itself.
      var size = options.CameraResolutionSelector(p.SupportedPreviewSizes.Select(s => new CameraResolution { Width = s.Width, Height = s.Height }).ToList());
      p.SetPreviewSize(size.Width, size.Height);
      camera.SetParameters(p);
      camera.SetPreviewCallback(this);
      camera.StartPreview();
    }
    public void OnPreviewFrame(byte[] data, Camera cam)
    {
      if (callback == null) return;
      var s = cam.GetParameters().PreviewSize;
      var result = new BarcodeReaderGeneric().Decode(new PlanarYUVLuminanceSource(data, s.Width, s.Height, 0, 0, s.Width, s.Height, false));
      if (result == null) return;
      var cb = callback;
      callback = null;
      cb(result);
    }
    public override void OnStop()
    {
      base.OnStop();
      callback = null;
      if (camera == null) return;
      camera.Release();
      camera = null;
    }
  }
}
