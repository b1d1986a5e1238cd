/*
 * Plain property holders for values keyed by date, category, x/y coordinates or title. Each has
 * only an empty public constructor and settable properties. They carry no behaviour of their own.
 */
using System;

namespace Miberio.Model.Entities
{
    public class CategoricalData
    {
        public CategoricalData()
        {
        }

        public DateTime Date { get; set; }
        /// <summary>
        /// Typed as object, so a value of any type can be stored here, and nothing in this class
        /// compares or formats it.
        /// </summary>
        public object Category { get; set; }
        public double Value { get; set; }
    }

    public class SeriesCategoricalData
    {
        public SeriesCategoricalData()
        {
        }

        /// <summary>
        /// The constructor does not create this list, so it stays null until a caller assigns one.
        /// </summary>
        public System.Collections.Generic.List<CategoricalData> Data { get; set; }
        public String ColourHex { get; set; }
        public String Name { get; set; }
    }

    public class NumericalData
    {
        public NumericalData()
        {
        }

        public double XData { get; set; }
        public double YData { get; set; }
    }

    public class SimpleData
    {
        public SimpleData()
        {
        }
        public double Value { get; set; }
        public string Title { get; set; }
        public bool IsSelected { get; set; }
    }

    public class TemporalData
    {
        public TemporalData()
        {
        }
        
        public DateTime Date { get; set; }
        public double Value { get; set; }
    }
}
