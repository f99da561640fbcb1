// Stands in for the Android host (Dialog, AlertDialog, ProgressDialog of Android.App and the V7 support library): not the real thing.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.StandIn;
using Android.Views;
using Android.Widget;

namespace Android.Content
{
    public partial class DialogClickEventArgs : EventArgs { }
    public partial interface IDialogInterface { }
}

namespace Android.App
{
    /// <summary>A dialog: Show puts its window's root on Device.Overlays (built from title, message and buttons), Dismiss takes it off.</summary>
    public partial class Dialog : IDialogInterface
    {
        public const int ButtonPositive = -1, ButtonNegative = -2;
        internal string title, message;
        internal readonly SortedDictionary<int, (string text, EventHandler<DialogClickEventArgs> handler)> buttons = new SortedDictionary<int, (string, EventHandler<DialogClickEventArgs>)>();
        Window window;
        bool built, cancelable = true;
        public Dialog(Context context) { Context = context; }
        /// <summary>
        /// The theme id is dropped here, unlike Android, which builds the dialog with that theme.
        /// </summary>
        public Dialog(Context context, int themeResId) : this(context) { }
        public View CurrentFocus => Window.CurrentFocus;
        public Context Context { get; }
        public bool IsShowing { get; private set; }
        public Window Window => window ??= new Window(Context);
        public event EventHandler DismissEvent;
        public void SetTitle(string t) => title = t;
        public void SetCancelable(bool flag) => cancelable = flag;
        /// <summary>
        /// Empty in this stub; Android records whether a touch outside the window cancels the
        /// dialog.
        /// </summary>
        public void SetCanceledOnTouchOutside(bool cancel) { }
        public void SetContentView(View view) => Window.SetContentView(view);

        /// <summary>The default content: title, message, then the buttons by their texts.</summary>
        protected virtual View BuildContent()
        {
            var root = new LinearLayout(Context);
            if (!string.IsNullOrEmpty(title)) root.AddView(new TextView(Context) { Text = title });
            if (!string.IsNullOrEmpty(message)) root.AddView(new TextView(Context) { Text = message });
            foreach (var b in buttons)
            {
                var handler = b.Value.handler;
                var button = new Button(Context) { Text = b.Value.text };
                button.Click += (s, e) => { handler?.Invoke(this, new DialogClickEventArgs()); Dismiss(); };
                root.AddView(button);
            }
            return root;
        }

        public virtual void Show()
        {
            if (IsShowing) return;
            if (!built) { built = true; Window.SetContentView(BuildContent()); }
            IsShowing = true;
            var root = Window.DecorView;
            Device.Overlays.Add(root);
            Device.OverlayBack[root] = () => { if (cancelable) Cancel(); };
        }
        public virtual void Dismiss()
        {
            if (!IsShowing) return;
            IsShowing = false;
            Device.Overlays.Remove(Window.DecorView);
            Device.OverlayBack.Remove(Window.DecorView);
            DismissEvent?.Invoke(this, EventArgs.Empty);
        }
        /// <summary>
        /// Only dismisses here; Android's cancel also calls the dialog's cancel listener before
        /// dismissing.
        /// </summary>
        public void Cancel() => Dismiss();
    }

    public partial class AlertDialog : Dialog
    {
        internal AlertDialog(Context context) : base(context) { }
        public void SetMessage(string m) => message = m;
        public void SetButton(string text, EventHandler<DialogClickEventArgs> handler) => buttons[ButtonPositive] = (text, handler);
        public void SetButton2(string text, EventHandler<DialogClickEventArgs> handler) => buttons[ButtonNegative] = (text, handler);
        public partial class Builder : AlertBuilder<Builder, AlertDialog>
        {
            public Builder(Context context) : base(context, c => new AlertDialog(c)) { }
        }
    }

    public partial class ProgressDialog : AlertDialog
    {
        public ProgressDialog(Context context) : base(context) { }
    }
}

namespace Android.Support.V7.App
{
    public partial class AlertDialog : Android.App.Dialog
    {
        internal AlertDialog(Context context) : base(context) { }
        public void SetMessage(string m) => message = m;
        public partial class Builder : Android.App.AlertBuilder<Builder, AlertDialog>
        {
            public Builder(Context context) : base(context, c => new AlertDialog(c)) { }
        }
    }
}

namespace Android.App
{
    /// <summary>The builder both AlertDialog kinds share.</summary>
    public abstract partial class AlertBuilder<TBuilder, TDialog> : Java.Lang.Object where TBuilder : AlertBuilder<TBuilder, TDialog> where TDialog : Dialog
    {
        readonly Context context;
        readonly Func<Context, TDialog> make;
        string title, message; bool cancelable = true;
        readonly Dictionary<int, (string, EventHandler<DialogClickEventArgs>)> buttons = new Dictionary<int, (string, EventHandler<DialogClickEventArgs>)>();
        protected AlertBuilder(Context c, Func<Context, TDialog> m) { context = c; make = m; }
        TBuilder Me(Action a) { a(); return (TBuilder)this; }
        public TBuilder SetTitle(string t) => Me(() => title = t);
        public TBuilder SetMessage(string m) => Me(() => message = m);
        public TBuilder SetCancelable(bool c) => Me(() => cancelable = c);
        public TBuilder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) => Me(() => buttons[Dialog.ButtonPositive] = (text, handler));
        public TBuilder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) => Me(() => buttons[Dialog.ButtonNegative] = (text, handler));
        public TDialog Create()
        {
            var d = make(context);
            d.title = title; d.message = message;
            foreach (var b in buttons) d.buttons[b.Key] = b.Value;
            d.SetCancelable(cancelable);
            return d;
        }
    }
}
