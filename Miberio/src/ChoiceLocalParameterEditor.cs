/*
 * Picker that edits one named local parameter of the data model, mapping displayed labels to a
 * parallel array of stored values. A user selection writes the chosen value to the model, and an
 * update notice naming this parameter, or a null set meaning all, reloads the selection from the
 * model. The refreshing_ flag stops a reload from echoing back as a write.
 */
using System;
using System.Collections.Generic;

namespace Miberio
{
    public class ChoiceLocalParameterEditor : Activ8Picker, ILocalParamSubscriber
    {
        private DataModel model_;
        private string param_name_;
        private string[] items_;
        private bool refreshing_;

        public ChoiceLocalParameterEditor(string param_name, string[] values, string[] labels)
        {
            model_ = CommonApp.CurrentCommonApp.getDataModel();
            param_name_ = param_name;
            items_ = values;
            MessageCenterUtils.LocalParamsUpdated(this);

            // labels needs at least as many entries as values, or indexing it throws.
            for (int i = 0; i < values.Length; i++)
            {
                Items.Add(labels[i]);
            }

            SelectedIndexChanged += Update;

            Refresh();
        }

        public void LocalParamsUpdated(ISet<string> names)
        {
            if (names == null || names.Contains(param_name_))
            {
                Refresh();
            }
        }

        /// <summary>
        /// Out-of-range indexes, such as -1 for no selection, fall back to the first value.
        /// </summary>
        private string GetSelectedValue()
        {
            int selected = SelectedIndex;
            if (selected < 0)
            {
                return items_[0];
            }
            else if (selected >= items_.Length)
            {
                return items_[0];
            }
            return items_[selected];
        }

        /// <summary>
        /// A stored value not in the list maps to index 0, so it shows as the first choice.
        /// </summary>
        private int GetIndexFor(string value)
        {
            for (int i = 0; i < items_.Length; i++)
            {
                if (items_[i] == value)
                {
                    return i;
                }
            }
            return 0;
        }

        private void Update(object sender, EventArgs args)
        {
            if (!refreshing_)
            {
                model_.SetLocalParameter(param_name_, GetSelectedValue());
            }
        }

        private void Refresh()
        {
            refreshing_ = true;
            try
            {
                // A missing parameter defaults to the first value; with values {"a","b"} and
                // stored "b" this selects index 1, and the resulting SelectedIndexChanged is
                // ignored by Update while refreshing_ is set.
                var value = GetIndexFor(model_.GetLocalParameter(param_name_, items_[0]));
                if (value != SelectedIndex)
                {
                    SelectedIndex = value;
                }
            }
            finally
            {
                // Cleared in finally, so a model error does not leave later user selections
                // ignored.
                refreshing_ = false;
            }
        }
    }
}
