/*
 * Keeps application-wide static values and upper-cases a string, overwriting each DELETE, UPDATE,
 * ALTER or DROP with one new GUID.
 */
using System;
using System.Web;

namespace RFID_TMS.Models
{
    public static class VariableGlobal
    {
        public static bool UserAksesReport { get; set; }

        public static string UserDefaultPage { get; set; }

        public static string SetReplaceCUDOPerationCommand(string param)
        {
            Guid g = Guid.NewGuid();
            // Upper-casing first lets the case-sensitive Replace calls catch any casing, such as
            // "drop".
            param = param.ToUpper();
            string newparam = param.Replace("DELETE", g.ToString());
            newparam = newparam.Replace("UPDATE", g.ToString());
            newparam = newparam.Replace("ALTER", g.ToString());
            newparam = newparam.Replace("DROP", g.ToString());
            return newparam;
        }
    }
}
