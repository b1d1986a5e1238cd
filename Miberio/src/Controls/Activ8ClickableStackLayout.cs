/*
 * Makes a stack layout act as a single tap target. Tapping anywhere on it calls OnClick, which
 * passes Action and the comma-separated Args array to the ClickAction delegate. That delegate
 * defaults to the empty virtual OnClickAction, so behaviour comes from an override or from
 * assigning ClickAction.
 */
using System;

using Xamarin.Forms;

namespace Miberio.Controls
{
    public class Activ8ClickableStackLayout : StackLayout
    {
        private string _action;
        private string _args;

        private string[] _args_array;

        private ClickActionDelgate _click_action;

        public delegate void ClickActionDelgate(String action, String[] args);

        public Activ8ClickableStackLayout() : base()
        {
            var clickGestureRecognizer = new TapGestureRecognizer();
            clickGestureRecognizer.Tapped += OnClick;
            GestureRecognizers.Add(clickGestureRecognizer);
            // The delegate resolves virtually, so a subclass override of OnClickAction runs on
            // tap.
            _click_action = new ClickActionDelgate(this.OnClickAction);

            // Child views are packed with no gap between them.
            Spacing = 0.0;

        }

        public virtual void OnClick(object o, EventArgs e)
        {
           _click_action(_action, _args_array);
        }

        public virtual void OnClickAction(string action, string[]args)
        {
            return;
        }

        public string Action
        {
            get { return _action; }
            set { _action = value; }
        }

        public string Args
        {
            get { return _args; }
            set { _args = value;
                SplitArgs();
            }
        }

        private void SplitArgs()
        {
            // The array is rebuilt on each Args assignment; an unset Args leaves it null.
            _args_array = _args.Split(',');
        }

        public ClickActionDelgate ClickAction
        {
            get { return _click_action; }
            set { _click_action = value; }
        }
    }
}
