// Stand-in for the device an app runs on, the host's part only: starts one app the way Android
// does (its Application's OnCreate, then the launcher activity its manifest names), then takes
// the user's input as commands on stdin, one a line, and prints the screen as a view tree and
// each toast, dialog and activity change.
// usage: AndroidHost IX12|IX20 [device folder, by default android-standin/<app> in the temp folder]
//        [broadcast action that starts the app's process instead of the launcher, e.g. BOOT_COMPLETED]
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using AndroidStandIn;
using IXInterface.Constants;

string[] shown = { "activity:", "dialog:", "toast:", "popup:", "kill process", "exit", "host:", "picker:", "analytics:", "speak:", "sound:", "vibrate" };
Host.Recorded += line => { if (shown.Any(line.StartsWith)) Console.WriteLine(line); };
string app = args.Length > 0 ? args[0] : "IX12";
Host.Root = args.Length > 1 ? args[1] : Path.Combine(Host.Root, app);
// The CP stand-in's own exports (stubs/cp), in the library the app loads: the device folder keeps
// its fields, and the transmitter's controls move there (a device by its name in DEVID)
Directory.CreateDirectory(Host.Root);
nint cp = NativeLibrary.Load(app == "IX20" ? "libsg3v2air" : "libsg3air", Assembly.GetExecutingAssembly(), DllImportSearchPath.AssemblyDirectory);
Marshal.GetDelegateForFunctionPointer<KeepFieldsIn>(NativeLibrary.GetExport(cp, "keepFieldsIn"))(Host.Root);
var moveControl = Marshal.GetDelegateForFunctionPointer<MoveControl>(NativeLibrary.GetExport(cp, "moveControl"));
void Control(int control, string device, int value)
{
    if (!Enum.TryParse(device, out DEVID id)) { Console.WriteLine("unknown device: " + device); return; }
    moveControl(control, app == "IX20" ? IX20Implementation.DevIdMap.DevId2Int(id) : IX12Implementation.DevIdMap.DevId2Int(id), value);
    Host.Wait(300);
}

Host.StartApplication(Assembly.Load(app + "App"));
if (args.Length > 2) Host.Broadcast(new Android.Content.Intent(args[2]));
else Host.StartActivity(Host.LauncherActivity());

string input;
while ((input = Console.ReadLine()) != null)
{
    var words = input.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
    string id = words.Length > 1 ? words[1] : null, value = words.Length > 2 ? words[2] : null;
    switch (words.FirstOrDefault())
    {
        case null: break;
        case "screen": Console.Write("screen: " + Host.Top?.GetType().FullName + "\n" + Host.Dump()); break;
        case "click": Host.Click(id); break;
        case "clickin": { Android.Views.View v = null; foreach (var n in id.Split('/')) v = Host.Find(n, v); Host.Input(() => v?.PerformClick()); break; }
        case "longclick": Host.LongClick(id); break;
        case "touch": { var v = Host.Find(id); Host.Input(() => { v?.DispatchTouchEvent(new Android.Views.MotionEvent(Android.Views.MotionEventActions.Down, 0, 0)); v?.DispatchTouchEvent(new Android.Views.MotionEvent(Android.Views.MotionEventActions.Up, 0, 0)); }); break; }
        case "text": Host.Text(id, value ?? ""); break;
        case "done": Host.Input(() => (Host.Find(id) as Android.Widget.TextView)?.OnEditorAction(Android.Views.InputMethods.ImeAction.Done)); break;
        case "check": Host.Check(id, value != "off"); break;
        case "progress": Host.Progress(id, int.Parse(value)); break;
        case "item": Host.Item(id, int.Parse(value)); break;
        case "tab": Host.Tab(id, int.Parse(value)); break;
        case "menu": Host.Menu(id); break;
        case "back": Host.Back(); break;
        case "broadcast": Host.Broadcast(new Android.Content.Intent(id)); break;
        case "stopservice": Android.App.Application.Context.StopService(new Android.Content.Intent { Component = new Android.Content.ComponentName(null, id) }); Host.RunUntilIdle(); break;
        case "pick": Host.Pick(id); break;
        case "stick": Control(0, id, int.Parse(value)); break;
        case "switch": Control(1, id, int.Parse(value)); break;
        case "trim": Control(2, id, int.Parse(value)); break;
        case "press": Control(3, id, 1); break;
        case "release": Control(3, id, 0); break;
        case "power" when id is "click" or "hold" or "double": Control(4, "NONE", Array.IndexOf(new[] { "click", "hold", "double" }, id)); break;
        case "wait": Host.Wait(int.Parse(id)); break;
        case "start": Host.Start(id, value?.Split(' ', StringSplitOptions.RemoveEmptyEntries) ?? Array.Empty<string>()); break;
        case "quit": Environment.Exit(0); break;
        default: Console.WriteLine("unknown command: " + input); break;
    }
}
Environment.Exit(0);

delegate void KeepFieldsIn(string folder);
delegate int MoveControl(int control, uint device, int value);
