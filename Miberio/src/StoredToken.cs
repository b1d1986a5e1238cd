/*
 * Holds a stored token: its type and value, an auth token, the owning user id and a list of
 * channels.
 */
using System;
using System.Collections.Generic;

namespace Miberio
{
    public class StoredToken
    {
        public string Type { get; set; }
        public string Value { get; set; }
        public string AuthToken { get; set; }
        public long UserId { get; set; }
        public List<string> Channels { get; set; }
    }
}
