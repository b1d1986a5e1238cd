/*
 * Shows an HTML file in a WebView after swapping its @@{key}@@ markers for translated text.
 * Setting HtmlSource reads the file through the IFileOperations dependency service and passes the
 * text to PerformTranslations. It then sets an HtmlWebViewSource whose BaseUrl comes from the
 * IBaseUrl service. PerformTranslations first collects each marker's key and its translation in a
 * dictionary, then replaces the markers in a second pass.
 */
using System;
using Xamarin.Forms;
using Miberio.Interfaces;
using System.Collections.Generic;


namespace Miberio.Controls
{
    public class Activ8HtmlControl:WebView
    {

        private string _htmlsource;

        public Activ8HtmlControl()
        {

        }

        void LoadHtml()
        {
            var fileop = DependencyService.Get<IFileOperations>();

            var htmlString = fileop.FileAsText("html/" + _htmlsource);

            // run through translations and replace occurrences
            try
            {
                // A marker that appears twice is translated once. If translating fails, the empty
                // catch shows the HTML untranslated, because htmlString keeps its original value.
                htmlString = PerformTranslations(htmlString);
            }
            catch (Exception)
            {
            }
            Source = new HtmlWebViewSource
            {
                BaseUrl = DependencyService.Get<IBaseUrl>().Get(),
                Html = htmlString
            };

        }

        private string PerformTranslations(string text)
        {
            var dictionary = new Dictionary<string, string>();

            int indexOfTranslation = 0;
            int indexOfEndTranslation = 0;
            var translator = new TranslateExtension();

            do
            {
                // For "a @@{Hello}@@ b" the opening marker is at 2 and the closing one at 10, so
                // the key is the 5 characters starting at 5, "Hello", and the next search starts
                // at 11.
                indexOfTranslation = text.IndexOf("@@{", indexOfTranslation);

                if (indexOfTranslation >= 0)
                {
                    indexOfEndTranslation = text.IndexOf("}@@", indexOfTranslation + 1);

                    if (indexOfEndTranslation > 0 && indexOfEndTranslation < text.Length)
                    {
                        var textToTranslate = text.Substring(indexOfTranslation + 3, indexOfEndTranslation - indexOfTranslation - 3);

                        translator.Text = textToTranslate;
                        var translatedText = translator.ProvideValue(null) as string;
                        dictionary[textToTranslate] = translatedText;

                    }
                    else
                    {
                        // An opening marker with no closing marker ends the scan, and keys
                        // collected before it are still replaced.
                        break;
                    }
                }

                indexOfTranslation = indexOfEndTranslation + 1;
                // Resetting to int.MinValue makes the loop exit on a pass that finds no further
                // opening marker, because the next start index then becomes negative.
                indexOfEndTranslation = int.MinValue;

            } while (indexOfTranslation >= 0 && indexOfTranslation < text.Length);

            // do the translations

            foreach (var translation in dictionary.Keys)
            {
                text = text.Replace("@@{" + translation + "}@@", dictionary[translation]);
            }


            return text;
        }

        public string HtmlSource
        {
            get { return _htmlsource; }
            set
            {
                _htmlsource = value;

                // Every assignment rereads and retranslates the file.
                LoadHtml();

            }
        }


    }
}
