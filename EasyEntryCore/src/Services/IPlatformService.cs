/*
 * Platform contract exposing a version, device id and name, available Camera entries, and one
 * preferred camera id.
 */
using System.Collections.Generic;
using EasyEntry.Core.Models;

namespace EasyEntry.Core.Services
{
	public interface IPlatformService
	{
		string Version { get; }

		string GetDeviceId();

		string GetDeviceName();

		IEnumerable<Camera> GetCameras();

		string GetBestCameraId();
	}
}
