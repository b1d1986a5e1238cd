/*
 * Second page of a weight-goal setup: it works out the current BMI from the starting weight and
 * height, proposes a target BMI, and keeps a target-change editor, a target-weight editor and a
 * gain/loss switch in step. The editors read through GetValue and write through SetValue. Each
 * write recomputes the other value, refreshes that editor, and updates the target BMI label and
 * the Next button. The refreshing_ flag stops the updates from feeding back into each other.
 * Shutdown unsubscribes from MessageCenterUtils.
 */
namespace Miberio {
 using System;
 using System.Collections.Generic;
 using System.Diagnostics.CodeAnalysis;
 using NGraphics;
 using Vernacular;
 using Xamarin.Forms;
 using Xamarin.Forms.Xaml;
 using Xamarin.Forms.Internals;

    public partial class WeightGoalSetup2 : global::Xamarin.Forms.ScrollView, IParamSubscriber, IEditorDelegate {
        public global::System.Action MenuAction { get; private set; }
        private double target_weight_;
        private double target_change_;
        private double current_weight_;
        /// <summary>
        /// Height squared in square metres, from a height in centimetres: a height of 180 gives
        /// 3.24, so BMI is weight / hsq_.
        /// </summary>
        private double hsq_;
        /// <summary>
        /// Re-entrancy guard. It is set while one value is being pushed into the other editor or
        /// into the switch, so the resulting callbacks return early.
        /// </summary>
        private bool refreshing_;
        
        public WeightGoalSetup2(WeightGoalSetup main_page)
        {
            var resources = Theme.GetResourceDictionary();
            this.Resources = resources;
            this.InitializeComponent();

            current_weight_ = main_page.StartingWeight;
            hsq_ = main_page.StartingHeight * main_page.StartingHeight / 10000.0;

            var bmi = current_weight_ / hsq_;
            _current_bmi.Text = MetaData.BMI.ToHumanString(bmi);
            _current_bmi.TextColor = MetaData.BMI.ragColor(bmi, DataColors.RAG_GREEN).ToForms();

            double target_bmi;
            // Target bands: 30 or more aims for 24.9; 21.7 up to 30 aims for 21.7 (loss); 17.5 up
            // to 21.7 aims for 21.7 (gain); below 17.5 aims for 18.5.
            if (bmi >= 21.7) {
                // The Toggled handler is not attached yet, so setting the switch here does not
                // reset the target.
                _gain_switch.IsToggled = false;
                if (bmi >= 30.0)
                    target_bmi = 24.9;
                else
                    target_bmi = 21.7;
            } else {
                _gain_switch.IsToggled = true;
                if (bmi < 17.5)
                    target_bmi = 18.5;
                else
                    target_bmi = 21.7;
            }


            UpdateGainLoss();


            // Example: 81 kg at 3.24 gives BMI 25, a loss target of 21.7 * 3.24 = 70.308 kg and a
            // change of 10.692.
            var target = target_bmi * hsq_;
            target_weight_ = target;
            target_change_ = Math.Abs(current_weight_ - target_weight_);

            _target_bmi.Text = MetaData.BMI.ToHumanString(target_bmi);
            _target_bmi.TextColor = MetaData.BMI.ragColor(target_bmi, DataColors.RAG_GREEN).ToForms();

            MessageCenterUtils.ParamsUpdated(this);

            _target_loss.SetDelegate(this, false);
            _target_weight.SetDelegate(this, false);

            _next.Clicked += (sender, e) => main_page.Page2Finished(target_weight_);

            _gain_switch.Toggled += (sender, e) => {
                                        if (refreshing_)
                                            return;
                                        refreshing_ = true;
                                        try {
                                            // Switching direction resets the goal to no change,
                                            // which disables Next until a new amount is entered.
                                            target_weight_ = main_page.StartingWeight;
                                            target_change_ = 0;
                                            // With refreshing_ set, these refreshes cannot write
                                            // back through SetValue.
                                            _target_weight.RefreshData();
                                            _target_loss.RefreshData();
                                            var target_bmi_ = target_weight_ / hsq_;
                                            _target_bmi.Text = MetaData.BMI.ToHumanString(target_bmi_);
                                            _target_bmi.TextColor = MetaData.BMI.ragColor(target_bmi_, DataColors.RAG_GREEN).ToForms();
                                            UpdateGainLoss();
                                            CheckNext();
                                        } finally {
                                            refreshing_ = false;
                                        }
                                    };

            MenuAction = () => main_page.Page2Back();

            CheckNext();
        }


        private void UpdateGainLoss() {
            if (_gain_switch.IsToggled)
                _target_gainloss_label.Text = Catalog.GetString("Target Weight Gain");
            else
                _target_gainloss_label.Text = Catalog.GetString("Target Weight Loss");
        }


        private void CheckNext() {
            // Next is enabled only when the target differs from the starting weight, tested by
            // exact comparison.
            _next.IsEnabled = (target_change_ != 0.0);
        }


        public double? GetValue(GenericEditor context, double? def) {
            if (context == _target_loss)
                return target_change_;
            if (context == _target_weight)
                return target_weight_;
            return def;
        }


        /// <summary>
        /// Returns the value unchanged in every path. The sign of the change comes from the switch,
        /// and the switch is derived from the weight.
        /// </summary>
        public double SetValue(GenericEditor context, double value) {
            if (refreshing_)
                return value;

            refreshing_ = true;
            try {
                if (context == _target_loss) {
                    target_change_ = value;
                    // The change is stored as a magnitude. The switch decides whether it is added
                    // or subtracted.
                    if (_gain_switch.IsToggled)
                        target_weight_ = current_weight_ + target_change_;
                    else
                        target_weight_ = current_weight_ - target_change_;
                    _target_weight.RefreshData();

                    var target_bmi_ = target_weight_ / hsq_;
                    _target_bmi.Text = MetaData.BMI.ToHumanString(target_bmi_);
                    _target_bmi.TextColor = MetaData.BMI.ragColor(target_bmi_, DataColors.RAG_GREEN).ToForms();

                    CheckNext();
                    return value;
                }
                if (context == _target_weight) {
                    target_weight_ = value;
                    target_change_ = Math.Abs(current_weight_ - target_weight_);
                    // This fires Toggled, but refreshing_ is still set, so the handler returns
                    // without resetting the target. A weight equal to the current weight counts as
                    // loss.
                    _gain_switch.IsToggled = (target_weight_ > current_weight_);
                    _target_loss.RefreshData();

                    var target_bmi_ = target_weight_ / hsq_;
                    _target_bmi.Text = MetaData.BMI.ToHumanString(target_bmi_);
                    _target_bmi.TextColor = MetaData.BMI.ragColor(target_bmi_, DataColors.RAG_GREEN).ToForms();

                    UpdateGainLoss();
                    CheckNext();
                    return value;
                }
            } finally {
                refreshing_ = false;
            }
            // Reached only for an editor other than the two this page owns.
            return value;
        }


        public void ParamsUpdated(ISet<string> names) {
            // A null set means any parameter may have changed, so both editors redisplay their
            // units.
            if ((names == null) || names.Contains("user-units") || names.Contains("user-weight-units")) {
                _target_weight.RefreshUnits(false);
                _target_loss.RefreshUnits(false);
            }
        }


        public void Shutdown() {
            MessageCenterUtils.Unsubscribe(this);
        }
    }
}
