/*
 * Shows the first step of a medication setup flow: a picker of medication types, a description of
 * the chosen type, and a Next button. The MedicationSetup page passed to the constructor holds the
 * shared state. Its stored picker index sets the starting selection. On Next, this view writes the
 * chosen type name and index back to that page and asks it to move to the second page. Choosing a
 * type different from the stored one makes the parent reset its inputs first. Refresh_blurb maps
 * each picker index to fixed text, so the order in which items are added must match its cases.
 */
using System;

using Xamarin.Forms;

namespace Miberio
{
    public partial class MedicationSetup1 : ScrollView
    {
        /// <summary>
        /// Looked up through the Vernacular catalog on every read rather than cached, so each read
        /// returns whatever the catalog gives at that moment.
        /// </summary>
        public string Title { get { return Vernacular.Catalog.GetString("Medication Type"); } }

        public MedicationSetup1(MedicationSetup main_page)
        {
            // Assigned before InitializeComponent so resource references in the markup can resolve
            // against the theme dictionary while it loads.
            Resources = Theme.GetResourceDictionary();
            InitializeComponent();

            // The order here fixes each type's index, from preventer at 0 through other at 8.
            // Refresh_blurb's cases and the index stored on the parent page both rely on this
            // order.
            _med_type.Items.Add(MedicationTypes.PREVENTER);
            _med_type.Items.Add(MedicationTypes.RELIEVER);
            _med_type.Items.Add(MedicationTypes.STEROID);
            _med_type.Items.Add(MedicationTypes.LTRA);
            _med_type.Items.Add(MedicationTypes.ANTIBIOTIC);
            _med_type.Items.Add(MedicationTypes.BRONCHODILATOR);
            _med_type.Items.Add(MedicationTypes.DECONGESTANT);
            _med_type.Items.Add(MedicationTypes.ANTIHISTAMINE);
            _med_type.Items.Add(MedicationTypes.OTHER);

            // Restores the parent's remembered index, so coming back to this step shows the
            // earlier choice; a value of -1 leaves the picker with nothing selected.
            _med_type.SelectedIndex = main_page._med_type_picker_choice;

            // Called directly because the change handler is attached only below, so the assignment
            // above does not trigger it.
            Refresh_blurb();

            // Next stays disabled until a type is chosen, which also keeps the Items lookup in the
            // click handler from being given -1.
            _next.IsEnabled = _med_type.SelectedIndex != -1;

            _med_type.SelectedIndexChanged += (sender, e) =>
            {
                Refresh_blurb();
                _next.IsEnabled = _med_type.SelectedIndex != -1;
            };

            _next.Clicked += (sender, e) =>
            {
                // Compared against the old stored index before it is overwritten below. Picking a
                // different type discards inputs entered for the previous one, while confirming
                // the same type again keeps them. Example: stored 1, now 3, so ResetInputs runs
                // before the new values are saved.
                if (_med_type.SelectedIndex != main_page._med_type_picker_choice)
                {
                    main_page.ResetInputs();
                }

                // The parent receives both the type string and its index; the index is what seeds
                // the picker the next time this view is built.
                main_page._selected_med_type = _med_type.Items[_med_type.SelectedIndex];
                main_page._med_type_picker_choice = _med_type.SelectedIndex;
                // Navigation comes last so the second page is set up after the parent already
                // holds the updated type and index.
                main_page.Page2SetupNew();
            };
        }

        /// <summary>
        /// Fills the description panel from the current picker index, setting two paragraphs and a
        /// source line for each known type and hiding the panel otherwise.
        /// </summary>
        private void Refresh_blurb()
        {
            switch (_med_type.SelectedIndex)
            {
                case 0:
                    _blurb_outer.IsVisible = true;
                    _med_description_blurb_1.Text = "Preventer inhaler contain a low dose of steroid medicine called corticosteroids. This medicine works over time to help prevent asthma symptoms by reducing sensitivity, swelling and inflammation in the airways.";
                    _med_description_blurb_2.Text = "Preventer inhalers come in all shapes, sizes and colours. If you're prescribed a preventer inhaler, it's likely you'll be started on a brown inhaler for your asthma, but they also come in orange. If your inhaler is pink, red, yellow, purple or grey this means you've been prescribed a combination inhaler, which combines the preventer medicine with a long-acting reliever.";
                    _med_description_source.Text = "Source: www.asthma.org.uk [29 May 2018]";
                    break;

                case 1:
                    _blurb_outer.IsVisible = true;
                    _med_description_blurb_1.Text = "Usually blue, reliever inhalers give you on-the-spot relief from asthma symptoms and asthma attacks, relaxing your airways very quickly.";
                    _med_description_blurb_2.Text = "Keep your reliever inhaler with you all the time so it’s on hand in an emergency. Use it as soon as you notice asthma symptoms, such as coughing, wheezing, shortness of breath and tightness in the chest. You should feel a difference to your breathing within a few minutes.";
                    _med_description_source.Text = "Source: www.asthma.org.uk [29 May 2018]";
                    break;

                case 2:
                    _blurb_outer.IsVisible = true;
                    _med_description_blurb_1.Text = "Steroids help to calm and prevent inflammation in the airways by blocking the effects of certain chemicals your immune system uses to 'kick-start' inflammation.";
                    _med_description_blurb_2.Text = "Taking steroid medicines makes it less likely that you will experience asthma symptoms such as coughing, wheezing and shortness of breath. It also means you’re less likely to react to asthma triggers, such as pollen or pollution.";
                    _med_description_source.Text = "Source: www.asthma.org.uk [29 May 2018]";
                    break;

                case 3:
                    _blurb_outer.IsVisible = true;
                    _med_description_blurb_1.Text = "Leukotriene Receptor Antagonists (LTRAs) are an 'add-on' treatment. They come in tablet form and are sometimes called preventer tablets. Unlike your preventer inhaler the LTRA medicine is not steroid based.";
                    _med_description_blurb_2.Text = "LTRAs calm the inflammation in your airways. This helps deal with symptoms during the day and during the night. It makes it easier to breathe and helps prevent asthma attacks.";
                    _med_description_source.Text = "Source: www.asthma.org.uk [21 Feb 2019]";
                    break;

                case 4:
                    _blurb_outer.IsVisible = true;
                    _med_description_blurb_1.Text = "Antibiotics are used to treat or prevent some types of bacterial infection. They work by killing bacteria or preventing them from reproducing and spreading.";
                    _med_description_blurb_2.Text = "It's essential to finish taking a prescribed course of antibiotics, even if you feel better, unless a healthcare professional tells you otherwise. If you stop taking an antibiotic part way through a course, the bacteria can become resistant to the antibiotic.";
                    _med_description_source.Text = "Source: www.nhs.uk [29 May 2018]";
                    break;

                case 5:
                    _blurb_outer.IsVisible = true;
                    _med_description_blurb_1.Text = "Bronchodilators are a type of medication that make breathing easier by relaxing the muscles in the lungs and widening the airways (bronchi). They're often used to treat long-term conditions where the airways may become narrow and inflamed, such as asthma or COPD";
                    // This type has only one paragraph, so the second is cleared to avoid showing
                    // text left over from a previously selected type.
                    _med_description_blurb_2.Text = "";
                    _med_description_source.Text = "Source: www.nhs.uk [29 May 2018]";
                    break;

                case 6:
                    _blurb_outer.IsVisible = true;
                    _med_description_blurb_1.Text = "Decongestants are a type of medicine that can provide short-term relief for a blocked or stuffy nose (nasal congestion). They can help ease the symptoms of conditions such as colds and flu, hay fever and other allergic reactions, and sinusitis.";
                    _med_description_blurb_2.Text = "They work by reducing the swelling of the blood vessels in your nose, which helps open up the airways.";
                    _med_description_source.Text = "Source: www.nhs.uk [29 May 2018]";
                    break;

                case 7:
                    _blurb_outer.IsVisible = true;
                    _med_description_blurb_1.Text = "Antihistamines are medicines often used to relieve symptoms of allergies. They work by stopping a substance called histamine affecting the cells in your body.";
                    _med_description_blurb_2.Text = "In people with allergies, the body mistakes something harmless, such as pollen, for a threat. It then produces histamine, which causes symptoms such as rashes, a runny nose and/or sneezing. Antihistamines help stop this happening if you take them before you come into contact with the substance you're allergic to.";
                    _med_description_source.Text = "Source: www.nhs.uk [29 May 2018]";
                    break;

                // Index 8 and any other value, including -1 when nothing is selected, hide the
                // panel and clear all three text fields so no earlier description remains behind
                // it.
                case 8: // other
                default:
                    _blurb_outer.IsVisible = false;
                    _med_description_blurb_1.Text = "";
                    _med_description_blurb_2.Text = "";
                    _med_description_source.Text = "";
                    break;
            }
        }
    }
}
