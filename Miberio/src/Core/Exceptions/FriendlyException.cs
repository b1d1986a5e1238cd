using System;

namespace Miberio.Core.Exceptions
{
    /// <summary>
    /// An error with a title and a description fit to show to the user.
    /// </summary>
    public class FriendlyException : Exception
    {
        public FriendlyException(string title, string description) : base(description)
        {
            Title = title;
            Description = description;
        }

        public string Title { get; private set; }
        public string Description { get; private set; }
    }
}
