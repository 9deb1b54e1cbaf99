// Stands in for the phone that runs the app: starts the device with the app's assembly, then feeds it the commands read from standard input.
using System;
using System.IO;
using System.Reflection;

int i = Array.IndexOf(args, "--data");
var data = i >= 0 ? args[i + 1] : Path.Combine(Path.GetTempPath(), "EasyEntryDevice");
Android.Device.Start(Assembly.Load("EasyEntryDroid"), Array.IndexOf(args, "--tablet") >= 0, data);
string line;
while ((line = Console.ReadLine()) != null && Android.Device.Command(line)) { }
