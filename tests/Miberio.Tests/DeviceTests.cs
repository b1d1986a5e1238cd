using System;
using SelviTro;
using Xunit;

namespace Miberio.Tests
{
	public class DeviceTests
	{
		[Fact]
		public void ShortBluetoothIdsExpandOnTheBaseUuid ()
		{
			Assert.Equal (Guid.Parse ("0000180d-0000-1000-8000-00805f9b34fb"), "180d".AsGuid ());
			Assert.Equal (Guid.Parse ("49535343-FE7D-4AE5-8FA9-9FAFD205E455"), "49535343-FE7D-4AE5-8FA9-9FAFD205E455".AsGuid ());
			Assert.True (new [] { "fff0".AsGuid () }.CheckForService ("fff0".AsGuid ()));
			Assert.False (((Guid [])null).CheckForService ("fff0".AsGuid ()));
		}

		[Fact]
		public void SpirometryGradeRequirement ()
		{
			Assert.True (SpiroConstants.gradeBetterThanOrEqual ('B', 'C'));
			Assert.False (SpiroConstants.gradeBetterThanOrEqual ('D', 'C'));
			Assert.True (SpiroConstants.gradeBetterThanOrEqual ('U', 'U'));
			Assert.False (SpiroConstants.gradeBetterThanOrEqual ('U', 'E'));
			Assert.True (SpiroConstants.gradeBetterThanOrEqual ('U', 'F'));
		}

		[Fact]
		public void PeakFlowTargetIsTableValueTimesSixtyRounded ()
		{
			double pef = PeakFlowUtils.GetPefTarget (42, 170, true);
			Assert.Equal (Math.Round (pef), pef);
			Assert.True (pef > 100 && pef < 1000);
			Assert.True (PeakFlowUtils.GetPefTarget (42, 170, true) > PeakFlowUtils.GetPefTarget (42, 170, false));
		}
	}
}
