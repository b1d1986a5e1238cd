using System;
using System.Collections.Generic;

namespace Miberio.Interfaces
{
    /// <summary>
    /// The platform's e-mail composer, got through DependencyService; CanSend is false when no
    /// mail account is set up.
    /// </summary>
    public interface IEmailService
    {
        bool CanSend { get; }

        /// <summary>
        /// Opens a draft for the user to send; attachments may be null.
        /// </summary>
        void ShowDraft(string subject, string body, bool html, string to, List<string> attachments);
    }
}
