/*
 * Presents the phone step counter's unsaved steps as an iterator source in the OverlayIterator
 * output format. UnsavedSteps captures one unsaved-steps record, either given or read once from
 * the app's step counter. It returns a function that, for a connection and date range, yields that
 * record at most once.
 */
using SelviTro;
using System;
using System.Collections.Generic;

namespace Miberio
{
    public static class UnsavedStepsUtil
    {
        private class UnsavedStepsIter
        {
            PhoneStepCounterUnsavedSteps unsaved_steps_;

            /// <summary>
            /// If the counter is null or has no unsaved steps, the record stays null and every
            /// iteration yields nothing.
            /// </summary>
            public UnsavedStepsIter(PhoneStepCounterUnsavedSteps us = null)
            {
                unsaved_steps_ = us;
                if (unsaved_steps_ == null)
                {
                    var counter = CommonApp.CurrentCommonApp.getPhoneStepCounter();
                    unsaved_steps_ = counter?.GetUnsavedSteps();
                }
            }

            /// <summary>
            /// The record is yielded only when it exists, belongs to the connection's user, and its
            /// start_date falls in [start, end). A start_date equal to end yields nothing.
            /// </summary>
            public IEnumerator<OverlayIterator.Output> Iter_(RConnection db, DateTime start, DateTime end)
            {
                if (unsaved_steps_ != null && unsaved_steps_.user_id == db.UserId &&
                    unsaved_steps_.start_date >= start &&
                    unsaved_steps_.start_date < end)
                {
                    yield return new OverlayIterator.Output()
                    {
                        source = unsaved_steps_.source,
                        start_date = unsaved_steps_.start_date,
                        end_date = unsaved_steps_.end_date,
                        value = unsaved_steps_.steps
                    };
                }
            }
        }

        /// <summary>
        /// The record is fetched once when UnsavedSteps is called, and every call of the returned
        /// function reuses it.
        /// </summary>
        public static Func<RConnection, DateTime, DateTime, IEnumerator<OverlayIterator.Output>>
         UnsavedSteps(PhoneStepCounterUnsavedSteps us = null) =>
            new UnsavedStepsIter(us).Iter_;
    }

}
