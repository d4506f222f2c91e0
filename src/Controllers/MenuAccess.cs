/*
 * Reads which menus a role may open, with Dapper over the DefaultConnection database. Every query
 * appends its own clauses to one shared fragment, which keeps only menus the role may view that
 * are active and not deleted. getRoleMenuLinks returns names with Urls and getRoleMenu cuts these
 * down to names. getOneMenuName picks a user's landing page. The partial controller classes
 * forward to these static methods so that each controller calls them as its own private members.
 */
using System.Collections.Generic;
using System.Configuration;
using System.Data.SqlClient;
using System.Linq;
using Dapper;
using RFID_TMS.Models;

namespace RFID_TMS.Controllers
{
    /// <summary>
    /// The menus a role may view, shared by every controller whose pages check their menu name.
    /// </summary>
    public static class MenuAccess
    {
        /// <summary>
        /// It ends in a space so that an appended AND clause joins on. A null Delete_flag counts as
        /// not deleted.
        /// </summary>
        private const string RoleMenus = "FROM ZMENU_ROLE r JOIN ZMENU m ON m.Menu_ID = r.Menu_ID " +
            "WHERE r.[View] = 1 AND m.Status = 1 AND isnull(m.Delete_flag, 0) = 0 ";

        private static SqlConnection Open()
        {
            return new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
        }

        public static List<string> getRoleMenu(string roleId)
        {
            return getRoleMenuLinks(roleId).Select(m => m.Menu_Name).ToList();
        }

        /// <summary>The role's menus with their Url, for the layout's links.</summary>
        public static List<ZMENU> getRoleMenuLinks(string roleId)
        {
            using (var con = Open())
            {
                // Ordered by Parent and then Sorting, so menus with the same parent come together
                // in display order.
                return con.Query<ZMENU>("SELECT m.Menu_Name, m.Url " + RoleMenus + "AND r.RoleId = @roleId ORDER BY m.Parent, m.Sorting", new { roleId }).ToList();
            }
        }

        public static string getOneMenuName(string userId)
        {
            using (var con = Open())
            {
                // Across all of the user's roles the lowest Sorting wins, with Menu_ID breaking
                // ties. The result is null when no viewable menu has a Url, and the Login action
                // then goes to Home/Index.
                return con.Query<string>("SELECT m.Url " + RoleMenus + "AND m.Url IS NOT NULL AND r.RoleId IN " +
                    "(SELECT RoleId FROM ZUSER_ROLES WHERE Id = @userId) ORDER BY m.Sorting, m.Menu_ID", new { userId }).FirstOrDefault();
            }
        }
    }

    public partial class AdminController
    {
        private List<string> getRoleMenu(string roleId) { return MenuAccess.getRoleMenu(roleId); }
        private string getOneMenuName(string userId) { return MenuAccess.getOneMenuName(userId); }
    }

    public partial class MasterController
    {
        private List<string> getRoleMenu(string roleId) { return MenuAccess.getRoleMenu(roleId); }
        private string getOneMenuName(string userId) { return MenuAccess.getOneMenuName(userId); }
    }

    public partial class ProcessController
    {
        private List<string> getRoleMenu(string roleId) { return MenuAccess.getRoleMenu(roleId); }
        private string getOneMenuName(string userId) { return MenuAccess.getOneMenuName(userId); }
    }

    public partial class ReportController
    {
        private List<string> getRoleMenu(string roleId) { return MenuAccess.getRoleMenu(roleId); }
        private string getOneMenuName(string userId) { return MenuAccess.getOneMenuName(userId); }
    }
}
