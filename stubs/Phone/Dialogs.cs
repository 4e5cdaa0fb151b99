// The phone stand-in: alerts and action sheets. Xamarin.Forms sends them through MessagingCenter
// to the platform; they stay open until answered with `answer BUTTON`.
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Phone
{
    public sealed class OpenDialog
    {
        public string Kind;
        public string Title;
        public string Message;
        public List<string> Buttons = new List<string>();
        public Action<string> Answer;
    }

    public static class Dialogs
    {
        static readonly List<OpenDialog> Open = new List<OpenDialog>();
        static readonly object Subscriber = new object();

        public static OpenDialog Top => Open.LastOrDefault();

        public static void Subscribe()
        {
            MessagingCenter.Subscribe<Page, AlertArguments>(Subscriber, Page.AlertSignalName, (page, args) =>
            {
                var dialog = new OpenDialog { Kind = "alert", Title = args.Title, Message = args.Message };
                if (!string.IsNullOrEmpty(args.Accept))
                    dialog.Buttons.Add(args.Accept);
                if (!string.IsNullOrEmpty(args.Cancel))
                    dialog.Buttons.Add(args.Cancel);
                dialog.Answer = button => args.SetResult(args.Accept != null && string.Equals(button, args.Accept, StringComparison.OrdinalIgnoreCase));
                Open.Add(dialog);
            });
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(Subscriber, Page.ActionSheetSignalName, (page, args) =>
            {
                var dialog = new OpenDialog { Kind = "action sheet", Title = args.Title };
                if (args.Buttons != null)
                    dialog.Buttons.AddRange(args.Buttons.Where(b => b != null));
                if (!string.IsNullOrEmpty(args.Destruction))
                    dialog.Buttons.Add(args.Destruction);
                if (!string.IsNullOrEmpty(args.Cancel))
                    dialog.Buttons.Add(args.Cancel);
                dialog.Answer = button => args.SetResult(button);
                Open.Add(dialog);
            });
        }

        /// <summary>Chooses a button of the top dialog; an action sheet without such a button counts as cancelled.</summary>
        public static void Answer(string text)
        {
            var dialog = Top ?? throw new InvalidOperationException("no alert or action sheet is open");
            var button = dialog.Buttons.FirstOrDefault(b => string.Equals(b, text, StringComparison.OrdinalIgnoreCase))
                ?? dialog.Buttons.FirstOrDefault(b => b.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0)
                ?? throw new InvalidOperationException($"the {dialog.Kind} has no button \"{text}\"");
            Open.Remove(dialog);
            dialog.Answer(button);
        }

        /// <summary>Forgets the open dialogs: the app started anew shows none of the old app's.</summary>
        public static void Clear() => Open.Clear();

        /// <summary>Android's back button on a dialog: it closes as cancelled.</summary>
        public static bool Cancel()
        {
            var dialog = Top;
            if (dialog == null)
                return false;
            Open.Remove(dialog);
            dialog.Answer(null);
            return true;
        }

        public static void Print(Action<string> line)
        {
            foreach (var dialog in Open)
            {
                line($"== {dialog.Kind}: {dialog.Title}");
                if (!string.IsNullOrEmpty(dialog.Message))
                    foreach (var l in dialog.Message.Split('\n'))
                        line("  " + l.TrimEnd('\r'));
                line("  buttons: " + string.Join(" | ", dialog.Buttons.Select(b => "[" + b + "]")));
            }
        }
    }
}
