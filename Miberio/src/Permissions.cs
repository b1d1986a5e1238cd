/*
 * Pairs a permission name with a numeric code and exposes three shared static entries.
 */
namespace Miberio
{
    public class PermissionEntry
    {
        public int statusCode { get; set; }
        public string permissionName { get; set; }
        public PermissionEntry(int code, string name) {
            statusCode = code;
            permissionName = name;
        }
    }

    public static class Permissions
    {

        /// <summary>
        /// The three codes differ, so a code identifies exactly one entry.
        /// </summary>
        public static PermissionEntry CAMERA = new PermissionEntry(1234, "CAMERA");
        public static PermissionEntry LOCATION = new PermissionEntry(1235, "LOCATION");
        public static PermissionEntry STEP_COUNTER = new PermissionEntry(1236, "STEP_COUNTER");
    }

}
