/*
 * Plain data holder for a terms-and-conditions version string and its date.
 */
using System;
using System.Net.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using SelviTro;

namespace Miberio
{
    public class TermsConditionsVersion
    {
        public string version;
        public DateTime date;
    }
}
