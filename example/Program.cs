using System;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.Views;

/// <summary>
/// Does the host's part of the start: creates the Application, launches the launcher activity with
/// an optional link, runs the main thread a while and prints what the screen holds.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        Application.Start<LorbeTo.Droid.WalletApplication>();
        Intent intent = args.Length > 0 ? new Intent(Intent.ActionView, Android.Net.Uri.Parse(args[0])) : new Intent(Intent.ActionMain);
        Application.Launch(intent);
        for (int i = 0; i < 100 && !(Top()?.DataContext is MainViewModel); i++)
            Application.RunMainLoop(TimeSpan.FromMilliseconds(100));
        Application.RunMainLoop(TimeSpan.FromSeconds(1));

        ActivityHost activity = Top();
        if (activity == null)
        {
            Console.WriteLine("No activity is showing." + (AndroidBindingModule.LoadError == null ? "" : " Load failed: " + AndroidBindingModule.LoadError));
            return 1;
        }
        Console.WriteLine(activity.GetType().Name + " showing " + activity.DataContext?.GetType().Name);
        Print(activity.FindViewById(Android.Resource.Id.Content), 1);
        return 0;
    }

    private static ActivityHost Top()
    {
        return Application.Activities.LastOrDefault(a => !a.IsFinishing) as ActivityHost;
    }

    private static void Print(View view, int depth)
    {
        string id = typeof(Resource.Id).GetFields(BindingFlags.Public | BindingFlags.Static).FirstOrDefault(f => (int)f.GetValue(null) == view.Id)?.Name;
        string line = new string(' ', depth * 2) + view.GetType().Name + (id == null ? "" : " #" + id);
        if (view.Visibility != ViewStates.Visible)
            line += " " + view.Visibility;
        if (view.LayoutParameters != null && view.LayoutParameters.Width > 0)
            line += " width=" + view.LayoutParameters.Width;
        if (view is Android.Support.V7.Widget.Toolbar toolbar)
            line += toolbar.NavigationIcon != null ? " [menu icon]" : " [no navigation icon]";
        if (view is Android.Widget.TextView text && !string.IsNullOrEmpty(text.Text))
            line += " \"" + text.Text + "\"";
        Console.WriteLine(line);
        if (view is ViewGroup group)
        {
            for (int i = 0; i < group.ChildCount; i++)
                Print(group.GetChildAt(i), depth + 1);
        }
    }
}
