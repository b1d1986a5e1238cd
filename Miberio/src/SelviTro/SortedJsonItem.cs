/*
 * A SortedList of JsonItem keyed on StartDate and compared with SaneDateComparer; the default key
 * function maps a null item to DateTime.MinValue, so null sorts first.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace SelviTro
{
    public class SortedJsonItem : SortedList<DateTime, JsonItem>
    {
        public SortedJsonItem() : base(arg => arg != null ? arg.StartDate : DateTime.MinValue, SaneDateComparer.Default)
        {
        }

        public SortedJsonItem(List<JsonItem> sorted_list) : base(sorted_list, arg => arg.StartDate, SaneDateComparer.Default)
        {
        }
    }
}
