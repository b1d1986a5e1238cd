/*
 * Builds a Xamarin.Forms list showing each distinct input string with its number of occurrences,
 * most frequent first. GetWordCount tallies the strings, and GetWordMap sorts the tallies, sizes
 * each row's font by that word's share of the total, and stacks one horizontal row per word with
 * divider lines between rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Xamarin.Forms;

namespace Miberio
{
    class WordMapGenerator
    {
        public WordMapGenerator()
        {
        }

        /// <summary>
        /// Counts by exact, case-sensitive string match; an empty list gives an empty dictionary.
        /// </summary>
        private Dictionary<string, int> GetWordCount (List<string> texts)
        {
            var result = new Dictionary<string, int>();

            for (int i = 0; i < texts.Count; i++)
            {
                if (!result.ContainsKey(texts[i]))
                {
                    result.Add(texts[i], 1);
                    continue;
                }

                result[texts[i]] = result[texts[i]] + 1;
            }

            return result;
        }

        public StackLayout GetWordMap(List<string> texts)
        {
            var WordMap = new StackLayout();

            var words = GetWordCount(texts);

            var text = "";

            var sorted_words = from entry in words orderby entry.Value descending select entry;

            // Each tally is at least one and they all come from the input, so this equals
            // texts.Count.
            var total = sorted_words.Sum(x => x.Value);

            int fontsize;
            
            var counter = 0;

            foreach (var word in sorted_words)
            {
                text += word.Key + " (" + word.Value + "), ";
                // For example, a word seen 3 times among 20 strings gives 15 percent, which falls
                // in the under-25 band and gets font size 14.
                Double percentage = (double)word.Value / (double)total * 100;
                if (percentage < 5)
                {
                    fontsize = 10;
                }
                else if (percentage < 10)
                {
                    fontsize = 12;
                }
                else if (percentage < 25)
                {
                    fontsize = 14;
                }
                else if (percentage < 50)
                {
                    fontsize = 16;
                }
                else
                {
                    fontsize = 18;
                }

                var stacklayout = new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.FillAndExpand };

                var label1 = new Label { Text = word.Key, FontSize = fontsize, VerticalTextAlignment = TextAlignment.Center, HorizontalOptions = LayoutOptions.Start, TextColor = Color.Black };
                
                // The count label is drawn 6 points larger and bold, and EndAndExpand pushes it to
                // the row's right edge.
                var label2 = new Label { Text = word.Value.ToString(), FontSize = fontsize + 6, VerticalTextAlignment = TextAlignment.Center, HorizontalOptions = LayoutOptions.EndAndExpand, FontAttributes = FontAttributes.Bold, TextColor = Color.Black };

                var GreyLine = new BoxView { HeightRequest = 1, BackgroundColor = Theme.GetTheme().DividingBarColor, HorizontalOptions = LayoutOptions.FillAndExpand };

                // Every count is at least one, so counter is zero only before the first row, and
                // dividers go between rows but not above the first.
                if (counter != 0)
                {
                    WordMap.Children.Add(GreyLine);
                }

                stacklayout.Children.Add(label1);
                stacklayout.Children.Add(label2);

                WordMap.Children.Add(stacklayout);

                counter = counter + word.Value;
            }

            // Empty input returns an empty layout.
            return WordMap;
        }
    }    
}
