/*
 * Checks that the registration view model reports, through ValidationErrors, a single message for
 * the first check that fails, and that CanComplete turns true once every check passes.
 */
using System;
using Xunit;

namespace Miberio.Tests
{
	public class MvvmTests
	{
		[Fact]
		public void RegistrationCanCompleteReportsTheFirstFailingCheck ()
		{
			var vm = new RegistrationViewModel (null, null) {
				FirstName = "Ann", Surname = "Lee", Nickname = "ann",
				Email = "ann@example.org", ConfirmEmail = "ann@example.org",
				Password = "secret", ConfirmPassword = "other"
			};
			Assert.False (vm.CanComplete);
			Assert.Equal ("Please make sure you correctly confirm your password.", vm.ValidationErrors);

			// Both confirmations now mismatch, and the email message wins, so that check runs
			// first.
			vm.ConfirmEmail = "ann@example.com";
			Assert.False (vm.CanComplete);
			Assert.Equal ("Please make sure you correctly confirm your email.", vm.ValidationErrors);

			vm.ConfirmEmail = vm.Email;
			vm.ConfirmPassword = vm.Password;
			Assert.True (vm.CanComplete);

			vm.Surname = null;
			Assert.False (vm.CanComplete);
			Assert.Equal ("Please make sure you have entered all the required details.", vm.ValidationErrors);
		}
	}
}
