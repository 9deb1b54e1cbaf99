/*
 * A fragment that hosts the ZXing scanner child fragment inside the CameraPreview container and
 * starts scanning on every OnStart. It picks front or back camera from the saved camera setting,
 * lets CameraPreview choose the preview resolution, and passes each scan result to
 * IBarcodeReaderService, completing the read the core code is awaiting.
 */
namespace EasyEntry.Droid.Views
{
  using Android.OS;
  using Android.Support.V4.App;
  using Android.Views;

  using Core.Services;
  using Core.ViewModels;

  using Helpers;

  using Services.BarcodeScanning;

  using MvvmCross.Binding.Droid.BindingContext;
  using MvvmCross.Droid.Support.V4;
  using MvvmCross.Platform;

  using System.Collections.Generic;
  using System.Linq;

  using ZXing;
  using ZXing.Mobile;

  public class ScanTicketView : MvxFragment
  {
    private MyZXingScannerFragment _scannerFragment;
    /// <summary>
    /// Static, so the camera lookup is cached across fragment instances and is redone only when the
    /// camera setting changes.
    /// </summary>
    private static CameraPreviewInfo CameraPreviewInfo;

    public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
    {
      base.OnCreateView(inflater, container, savedInstanceState);

      var view = this.BindingInflate(Resource.Layout.ScanTicketView, null);

      // The scanner fragment is created only on first creation; on a restore the child fragment
      // manager brings it back.
      if (savedInstanceState == null)
      {
        CreateScannerFragment(view);
      }

      return view;
    }

    public override void OnStart()
    {
      base.OnStart();

      UpdatePreviewInfo();

      // Scanning options
      MobileBarcodeScanningOptions options = MobileBarcodeScanningOptions.Default;
      // CameraPreview picks the resolution and resizes its own layout to match it.
      options.CameraResolutionSelector = (List<CameraResolution> resolutions) =>
      {
        var previewView = this.View.FindViewById(Resource.Id.cameraPreview) as CameraPreview;

        return previewView.GetBestCameraResolution(resolutions);
      };

      // Only front versus back is passed on, so among several cameras facing the same way, the
      // chosen id itself does not select the camera.
      options.UseFrontCameraIfAvailable = CameraPreviewInfo.UseFrontCamera;
      options.AutoRotate = false;

      // The first child fragment is taken as the scanner added by CreateScannerFragment.
      _scannerFragment = ChildFragmentManager.Fragments.First() as MyZXingScannerFragment;
      _scannerFragment.StartScanning(OnScanCompleted, options);
    }

    private void CreateScannerFragment(View view)
    {
      var scannerFragment = new MyZXingScannerFragment();

      ChildFragmentManager
        .BeginTransaction()
        .Replace(Resource.Id.cameraPreview, scannerFragment, "ZxingFragment")
        .Commit();
    }

    private void UpdatePreviewInfo()
    {
      Core.Settings settings = Mvx.Resolve<ISettingsService>().Settings;

      // GetCamera parses settings.Camera as an integer index, so this setting must hold an id
      // produced by CameraExtensions.
      if (CameraPreviewInfo == null || CameraPreviewInfo.LastCameraId != settings.Camera)
      {
        Core.Models.Camera camera = CameraExtensions.GetCamera(settings.Camera);

        CameraPreviewInfo = new CameraPreviewInfo()
        {
          LastCameraId = settings.Camera,
          UseFrontCamera = (camera.CameraType == Core.Models.CameraType.Front)
        };
      }
    }

    private void OnScanCompleted(Result result)
    {
      // A null result is passed on as a null barcode, so the awaiting read still completes.
      Mvx.Resolve<IBarcodeReaderService>().SetBarcode(result == null ? null : result.Text);
    }
  }

  public class CameraPreviewInfo
  {
    public string LastCameraId { get; set; }

    public bool UseFrontCamera { get; set; }
  }
}
