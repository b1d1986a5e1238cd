/*
 * Builds the results slide from a ResultsState binding context, whose parallel arrays of headers,
 * labels, values, units and icons describe one result per index. When the context changes, the
 * first two distinct headers each become a titled block in the first and second sections, listing
 * every result that carries that header. Later headers that differ from both of those fill cells
 * of a grid placed in the third section, one value per cell. ApplyStackLayoutToSection picks the
 * target section, and GetGridEntryString turns the running header count into a grid cell name.
 */
using System;

using Xamarin.Forms;
using Miberio.Core.ViewModels;
using Miberio.Controls;
using Xamarin.Forms.Xaml;

namespace Miberio
{
    public partial class GenericResultsSlide : StackLayout
    {
        private ResultsState _vm;
        /// <summary>
        /// Copies of the context's arrays; the same index in each describes one result.
        /// </summary>
        private string[] _resultLabels;
        private string[] _resultValues;
        private string[] _resultHeaders;
        private string[] _resultIcons;
        private string[] _resultUnits;

        public GenericResultsSlide()
        {
            InitializeComponent();

        }  

        /// <summary>
        /// Maps section 0, 1 or 2 to the first, second or third result section; any other number
        /// leaves the new StackLayout in place, so the child goes into a layout that is not on the
        /// slide.
        /// </summary>
        private void ApplyStackLayoutToSection(int section, StackLayout headerStack)
        {
            StackLayout _vsl = new StackLayout();

            switch (section)
            {
                case 0:
                    _vsl = this._resultSection1;
                    break;
                case 1:
                    _vsl = this._resultSection2;
                    break;
                case 2:
                    _vsl = this._resultSection3;
                    break;
                default:
                    break;
            }

            _vsl.Children.Add(headerStack);
        }

        /// <summary>
        /// Turns the running header count into a row_column suffix for grid cell names, e.g. 3
        /// gives "0_1" and 5 gives "1_0"; 2 and any number outside 3 to 7 give "0_0".
        /// </summary>
        private string GetGridEntryString(int section)
        {
            string gridEntry;

            switch (section)
            {
                default:
                case 2:
                    gridEntry = "0_0";
                    break;
                case 3:
                    gridEntry = "0_1";
                    break;
                case 4:
                    gridEntry = "0_2";
                    break;
                case 5:
                    gridEntry = "1_0";
                    break;
                case 6:
                    gridEntry = "1_1";
                    break;
                case 7:
                    gridEntry = "1_2";
                    break;
            }

            return gridEntry;
        }

        /// <summary>
        /// Returns without changes when the new context is not a ResultsState.
        /// </summary>
        protected async override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            _vm = this.BindingContext as ResultsState;
            if (_vm == null)
            {
                return;
            }
            _resultLabels = _vm.ResultLabels;
            _resultValues = _vm.ResultValues;
            _resultHeaders = _vm.ResultHeaders;
            _resultIcons = _vm.ResultIcons;
            _resultUnits = _vm.ResultUnits;

            // resultNumber is the current header's index in the arrays; headerCounter counts
            // placed headers and picks the section or grid cell; prevH and firstH hold the latest
            // block header and the first header.
            int resultNumber = 0;
            int headerCounter = 0;
            string prevH = string.Empty;
            string firstH = string.Empty;

            GenericResultsSlideGrid gridStack = null;

            foreach (var header in _resultHeaders)
            {
                // Example: headers Weight, Weight, Fat, Water, BMI give a Weight block with
                // results 0 and 1 in section 1, a Fat block in section 2, then Water in grid cell
                // 0_0 and BMI in cell 0_1.
                if (headerCounter < 2)
                {
                    StackLayout headerStack = new GenericResultSlideValue();
                    Activ8Label h = headerStack.FindByName<Activ8Label>("_resultHeaderLabel");
                    Activ8Image i = headerStack.FindByName<Activ8Image>("_resultHeaderImage");
                    StackLayout es = headerStack.FindByName<StackLayout>("_resultEntries");

                    // A header equal to the previous one is skipped, since its results are already
                    // in that header's block.
                    if (string.Compare(prevH, header) != 0)
                    {
                        if (headerCounter == 0)
                        {
                            firstH = header;
                        }
                        prevH = header;
                        h.Text = header;

                        i.RawSource = _resultIcons[resultNumber];

                        int resultValueNumber = 0;

                        // Scans every result, not only adjacent ones, and adds an entry for each
                        // whose header matches this block.
                        foreach (var item in this._resultValues)
                        {
                            if (string.Compare(_resultHeaders[resultValueNumber], prevH) == 0)
                            {
                                StackLayout vStack = new GenericResultsSlideValueEntry();
                                Activ8Label v = vStack.FindByName<Activ8Label>("_resultValue");
                                Activ8Label vU = vStack.FindByName<Activ8Label>("_resultUnit");

                                // Stones and pounds are stored as one value split at the first
                                // colon, e.g. "12:5" shows 12 st 5 lb; the value must contain a
                                // colon for the second part to exist.
                                if (_resultUnits[resultValueNumber].Equals("st:lb"))
                                {
                                    v.Text = _resultValues[resultValueNumber].Split(new char[] { ':' }, 2)[0];
                                    vU.Text = "st ";

                                    Activ8Label v2 = vStack.FindByName<Activ8Label>("_resultValue2");
                                    Activ8Label vU2 = vStack.FindByName<Activ8Label>("_resultUnit2");
                                    v2.Text = _resultValues[resultValueNumber].Split(new char[] { ':' }, 2)[1];
                                    vU2.Text = "lb";
                                }
                                else
                                {
                                    v.Text = _resultValues[resultValueNumber];
                                    vU.Text = _resultUnits[resultValueNumber];
                                }
                                             
                                Activ8Label vH = vStack.FindByName<Activ8Label>("_resultLabel");
                                vH.Text = _resultLabels[resultValueNumber];
                                es.Children.Add(vStack);
                            }

                            resultValueNumber++;
                        }

                        this.ApplyStackLayoutToSection(headerCounter, headerStack);
                        headerCounter++;
                    }
                }
                else if (string.Compare(header, firstH) != 0 && string.Compare(header, prevH) != 0)
                {
                    // The grid is created once, in section 2 (the third section), since
                    // headerCounter is 2 on the first grid header.
                    if(gridStack == null)
                    {
                        gridStack = new GenericResultsSlideGrid();
                        this.ApplyStackLayoutToSection(headerCounter, gridStack);
                    }

                    StackLayout entryStack = gridStack.FindByName<StackLayout>("_resultGrid_" + this.GetGridEntryString(headerCounter));

                    // Each grid entry shows only the single result at the header's own index.
                    GenericResultsSlideGridEntry headerStack = new GenericResultsSlideGridEntry();
                    Activ8Image icon = headerStack.FindByName<Activ8Image>("_resultGridEntryIcon");
                    Activ8Label lbl = headerStack.FindByName<Activ8Label>("_resultGridEntryHeader");
                    Activ8Label val = headerStack.FindByName<Activ8Label>("_resultGridEntryValue");
                    Activ8Label val_u = headerStack.FindByName<Activ8Label>("_resultGridEntryUnit");

                    icon.RawSource = _resultIcons[resultNumber];                  
                    lbl.Text = header;                                    
                    val.Text = _resultValues[resultNumber];
                    val_u.Text = _resultUnits[resultNumber];

                    entryStack.Children.Add(headerStack);
                    headerCounter++;
                }

                // Advances for every header, skipped ones included, so it stays aligned with the
                // other arrays.
                resultNumber++;
            }
        }
    }
}
