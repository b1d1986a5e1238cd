using System;
using System.Collections.Generic;

namespace SelviTro
{
    /// <summary>
    /// One raw accelerometer recording from a band: open from creation until Finish, which closes
    /// it and fails when nothing was recorded.
    /// </summary>
    public class BuddyBand2RawDataSet
    {
        public class Sample
        {
            public int X { get; set; }
            public int Y { get; set; }
            public int Z { get; set; }
        }

        private bool open_ = true;

        public DateTime date_started { get; private set; } = DateTime.UtcNow;
        public List<Sample> data { get; private set; } = new List<Sample>();

        public bool IsOpen()
        {
            return open_;
        }

        public void Add(int x, int y, int z)
        {
            data.Add(new Sample { X = x, Y = y, Z = z });
        }

        public bool Finish()
        {
            open_ = false;
            return data.Count > 0;
        }
    }
}
