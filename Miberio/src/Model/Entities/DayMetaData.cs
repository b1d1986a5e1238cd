using System.Collections.Generic;

namespace Miberio.Model.Entities
{
	/// <summary>
	/// Day record with named numeric values; the hash is cached and built from the date and every
	/// entry.
	/// </summary>
	public class DayMetaData : Day
	{
		public DayMetaData ()
		{
			_hashvalid = false;
		}

		public Dictionary<string, double> MetaData = new Dictionary<string, double>();

		private int _hash;
		bool _hashvalid;

		public int HashSave
		{
			get 
			{
				// The cache is never invalidated, so changes to MetaData after the first read
				// leave the hash stale.
				if (!_hashvalid)
				{
					_hashvalid = true;

					unchecked
					{
						int _hashTemp = 17;

						// Example: 17*23 gives 391, then the date hash is added, and the entries are
						// summed so their order does not matter before one more multiply-by-23 step.
						_hashTemp = _hashTemp * 23 + Date.GetHashCode();

						int _entriesHash = 0;
						foreach (KeyValuePair<string, double> e in MetaData)
						{
							_entriesHash += (e.Key.GetHashCode() * 23) ^ e.Value.GetHashCode();
						}
						_hashTemp = _hashTemp * 23 + _entriesHash;

						// Add additional fields as needed.

						_hash = _hashTemp;
					}
				}

				return _hash;
			}
			// Setting the hash marks it valid, so a stored value is returned instead of being
			// recomputed.
			set { _hash = value; _hashvalid = true; }
		}

		// Hash code
		public override int GetHashCode()
		{
			return HashSave;
		}

		// Equality
		public override bool Equals(object obj)
		{
			// Is this the same object.
			if (obj == null)
				return false;

			// Try and cast it to a DayMetaData.
			DayMetaData metaData = obj as DayMetaData;

			// If this is null, the cast failed.
			if (metaData == null)
				return false;

			// A hash mismatch alone is not treated as a difference.
			if (GetHashCode() != metaData.GetHashCode())
			{
			}

			// See if the details match.
			if (Date != metaData.Date)
				return false;

			// now for the hard core leg work - step through every entry in every 
			// category to find any difference
			foreach (var x in this.MetaData)
			{
				// Entries must match both ways, because a one-way check would miss extra keys in
				// the other dictionary.
				double i;

				if (!metaData.MetaData.TryGetValue(x.Key, out i) || i != x.Value)
					return false;
			}

			// try it the other way in case there is stuff at the end of one list but not the other
			foreach (var y in metaData.MetaData)
			{
				double i;

				if (!this.MetaData.TryGetValue(y.Key, out i) || i != y.Value)
					return false;
			}

			// Seems to match OK.
			return true;
		}
	}
}
