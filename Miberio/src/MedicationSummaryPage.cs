/*
 * A sliding page acting as the hub for the medication screens: its methods push screens
 * right-to-left through CommonApp, passing this page or callbacks so those screens can navigate
 * back through it. If the owning page carries a prescription event guid, construction finds that
 * prescription and, after a delay, opens its batch or prescription detail; otherwise the summary
 * becomes the top screen. The field pr_obj is shared state read by the batch setup, batch detail
 * and depletion screens, so they rely on an earlier lookup or MedicationSummaryDetailNew having
 * set it.
 */
using System;
using System.Threading.Tasks;

using SelviTro;
using Xamarin.Forms;

namespace Miberio
{
    public class MedicationSummaryPage : SlidingView
    {
        MedicationPage main_page_;

        /// <summary>
        /// Current prescription; set by the guid search or MedicationSummaryDetailNew.
        /// </summary>
        PrescriptionObject pr_obj;

        public PrescriptionManager pr_manager;

        public MedicationSummaryPage(MedicationPage main_page)
        {
            main_page_ = main_page;
            pr_manager = new PrescriptionManager();

            if (main_page.prescription_event_ != null)
            {

                GetPrescriptionEvent();
            }
            else
            {
                // No pending event, so the summary is shown as the top screen rather than pushed.
                CommonApp.CurrentCommonApp.AsyncReport(Top(new MedicationSummary(this)));
            }
        }

        private void GetPrescriptionEvent()
        {
            foreach (PrescriptionObject _pr_obj in pr_manager.Prescriptions)
            {
                pr_obj = _pr_obj;
                if (main_page_.prescription_event_ == pr_obj.guid)
                {


                    // Counted now, but the batch list is fetched again when the delayed action
                    // runs.
                    int batches_count = pr_manager.Batches(pr_obj).Count;

                    // Navigation waits one second, and BeginInvokeOnMainThread moves the push onto
                    // the UI thread, since the ContinueWith callback may run on a pool thread.
                    Task.Delay(1000).ContinueWith(t =>
                        Device.BeginInvokeOnMainThread(() =>
                            {
                                // Exactly one batch opens its detail directly; zero or several
                                // batches open the prescription detail instead.
                                if (batches_count == 1)
                                {
                                    BatchDetailNew(pr_manager.Batches(pr_obj)[0]);
                                }
                                else
                                {
                                    MedicationSummaryDetailNew(pr_obj);
                                }
                            })
                    );
                    // Stops at the first matching guid, so pr_obj keeps the match; with no match
                    // pr_obj is the last prescription and the summary is shown instead.
                    return;
                }
            }
            CommonApp.CurrentCommonApp.AsyncReport(Top(new MedicationSummary(this)));
        }

        public void MedicationSummaryDetailNew(PrescriptionObject _pr_obj)
        {
            pr_obj = _pr_obj;
            CommonApp.CurrentCommonApp.Push(new MedicationSummaryDetailPage(this, _pr_obj), Direction.RightToLeft);
        }

        /// <summary>
        /// Batch last opened by BatchDetailNew, kept so Deplete_action can pass it on.
        /// </summary>
        PrescriptionBatchObject internal_pr_batch_obj;

        private void MedicationSummaryDetailNewInternal()
        {
            CommonApp.CurrentCommonApp.Push(new MedicationSummaryDetailBatches(this, pr_obj), Direction.RightToLeft);
        }

        public void MedicationSummaryPageNew()
        {
            CommonApp.CurrentCommonApp.Push(new MedicationSummary(this), Direction.RightToLeft);
        }

        public void MedicationSetupConfirmationPageNew(Guid guid)
        {
            CommonApp.CurrentCommonApp.Push(new MedicationSetupConfirmation(this, guid), Direction.RightToLeft);
        }

        public void BatchPage0SetupNew()
        {
            CommonApp.CurrentCommonApp.Push(new MedicationBatchSetup0(this, pr_obj), Direction.RightToLeft);
        }

        public void BatchPageDirectSetupNew(PrescriptionObject po)
        {
            // Uses the given prescription and leaves pr_obj unchanged.
            CommonApp.CurrentCommonApp.Push(new MedicationBatchSetup0(this, po), Direction.RightToLeft);
        }



        public void BatchDetailNew(PrescriptionBatchObject _pr_batch_obj)
        {
            internal_pr_batch_obj = _pr_batch_obj;
            // The detail screen gets two callbacks: one back to the batch list for pr_obj, one to
            // the depletion screen.
            CommonApp.CurrentCommonApp.Push(new MedicationBatchDetail(new Action(MedicationSummaryDetailNewInternal), new Action(Deplete_action), pr_manager, pr_obj, _pr_batch_obj), Direction.RightToLeft);
        }

        private void Deplete_action()
        {
            CommonApp.CurrentCommonApp.Push(new MedicationBatchDepleted(pr_obj, internal_pr_batch_obj), Direction.RightToLeft);
        }

        public void EditSchedule(PrescriptionObject _pr_obj)
        {
            CommonApp.CurrentCommonApp.Push(new MedicationEditSchedule(_pr_obj), Direction.RightToLeft);
        }
    }
}
