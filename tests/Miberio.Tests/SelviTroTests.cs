/*
 * Checks that AsAge counts whole years, one fewer until the birthday's date arrives.
 */
using System;
using SelviTro;
using Xunit;

namespace Miberio.Tests
{
	public class SelviTroTests
	{
		[Fact]
		public void AgeDropsAYearBeforeTheBirthday ()
		{
			var today = DateTime.Today;
			Assert.Equal (10, today.AddYears (-10).AsAge ());
			Assert.Equal (9, today.AddYears (-10).AddDays (1).AsAge ());
		}
	}
}
