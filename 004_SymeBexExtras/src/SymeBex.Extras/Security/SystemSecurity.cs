/*
 * Reports whether the current Windows user's identity holds the built-in Administrators role, and
 * disposes the identity once the role check is done.
 */
using System.Security.Principal;

namespace SymeBex.Extras.Security
{
    public static class SystemSecurity
    {
        public static bool CheckAdmin()
        {
            bool isElevated;
            using (WindowsIdentity identity = WindowsIdentity.GetCurrent())
            {
                WindowsPrincipal principal = new WindowsPrincipal(identity);
                isElevated = principal.IsInRole(WindowsBuiltInRole.Administrator);
            }
            return isElevated;
        }
    }
}
