using System;

namespace Miberio.Model.Entities
{
    /// <summary>
    /// A message waiting in the messages service's upload queue, with its picture as base64. Built
    /// from this file because Model/Entities/Miberio.cs, which holds it beside a later uploader, is
    /// kept out.
    /// </summary>
    public class PostMessageItem
    {
        public PostMessageItem() { }

        public Message Message { get; set; }
        public int UID { get; set; }
        public string ImageAsBase64 { get; set; }
        public DateTime PostDate { get; set; }
    }
}
