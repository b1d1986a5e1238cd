/*
 * A step whose text, image, button labels and busy flag raise PropertyChanged so that a bound
 * slide updates; GenericDeviceSlide is its default Slide. OnButton1, OnButton2 and OnTimer are
 * empty hooks for subclasses. State lets a step move the view model on to another step. The
 * countdown is only a tick count: StartTimer sets it, each CheckTimer call takes one tick off, and
 * ending the step clears it.
 */
using System;
using Miberio.Core.Interfaces;

namespace Miberio.Core.ViewModels
{
    /// <summary>
    /// A step with two lines of text, an image and up to two buttons.
    /// StartTimer counts the view model's quarter-second ticks and calls OnTimer when it runs out.
    /// </summary>
    public class DeviceState : BaseDeviceState
    {
        const int TicksPerSecond = 4;

        string _topText, _bottomText, _image, _button1Label, _button1Style, _button2Label, _button2Style;
        bool _isBusy;
        int _ticksLeft;

        public DeviceState(ForegroundDeviceViewModel model, string name) : base(name)
        {
            RawModel = model;
            // This is only the default; a subclass may set another slide type.
            Slide = typeof(GenericDeviceSlide);
        }

        public ForegroundDeviceViewModel RawModel { get; private set; }

        public ILogger Logger
        {
            get { return RawModel.Logger; }
        }

        /// <summary>
        /// The view model's current state; setting it moves the screen to another step.
        /// </summary>
        public BaseDeviceState State
        {
            get { return RawModel.CurrentState; }
            set { RawModel.CurrentState = value; }
        }

        public string TopText { get { return _topText; } set { _topText = value; OnPropertyChanged(); } }
        public string BottomText { get { return _bottomText; } set { _bottomText = value; OnPropertyChanged(); } }
        public string Image { get { return _image; } set { _image = value; OnPropertyChanged(); } }
        public string Button1Label { get { return _button1Label; } set { _button1Label = value; OnPropertyChanged(); } }
        public string Button1Style { get { return _button1Style; } set { _button1Style = value; OnPropertyChanged(); } }
        /// <summary>
        /// The first button shows only when its label is neither null nor empty.
        /// </summary>
        public bool Button1Visible { get { return !string.IsNullOrEmpty(_button1Label); } }
        public string Button2Label { get { return _button2Label; } set { _button2Label = value; OnPropertyChanged(); } }
        public string Button2Style { get { return _button2Style; } set { _button2Style = value; OnPropertyChanged(); } }
        public bool IsBusy { get { return _isBusy; } set { _isBusy = value; OnPropertyChanged(); } }

        public virtual void OnButton1()
        {
        }

        public virtual void OnButton2()
        {
        }

        public virtual void OnTimer()
        {
        }

        public void StartTimer(int seconds)
        {
            // StartTimer(5) sets 20 ticks, and at four ticks a second OnTimer fires on the
            // twentieth CheckTimer, about five seconds later; zero or negative seconds leave no
            // countdown, and calling it again replaces whatever count remained.
            _ticksLeft = seconds * TicksPerSecond;
        }

        public void StopTimer()
        {
            // A count of zero means idle, so CheckTimer does nothing and OnTimer cannot fire.
            _ticksLeft = 0;
        }

        public override void StateEnded()
        {
            // Stopping on exit keeps a running countdown from calling OnTimer after the step has
            // been left.
            StopTimer();
            base.StateEnded();
        }

        public override void CheckTimer()
        {
            if (_ticksLeft > 0)
            {
                _ticksLeft--;
                // OnTimer fires once, on the tick that reaches zero; the handler may call
                // StartTimer again to repeat.
                if (_ticksLeft == 0)
                    OnTimer();
            }
        }
    }
}
