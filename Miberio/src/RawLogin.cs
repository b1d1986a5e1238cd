/*
 * Pairs a numeric user id with a string token.
 */
using System;

namespace Miberio
{
	public class RawLogin
	{
		public long user_id { get; set; }
		public String token { get; set; }
	}
}
