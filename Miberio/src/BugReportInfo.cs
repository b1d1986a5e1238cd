/*
 * Holds a bug report's message, phone, name and a data-access flag.
 */
namespace Miberio
{
    public class BugReportInfo
    {
        public string Message { get; set; }
        public string Phone { get; set; }
        public string Name { get; set; }
        public bool DataAccess { get; set; }
    }
}
