/*
 * Two request models: ClsParamSetMenu takes one posted string, and ClsCrudParamSetMenu holds a
 * role-menu permission row whose RoleId, Menu_ID and View match the ZMENU_ROLE columns MenuAccess
 * queries.
 */
using System;

namespace RFID_TMS.Models.Admin
{
    public class ClsParamSetMenu
    {
        public string data { get; set; }
    }

    public class ClsCrudParamSetMenu
    {
        public string RoleId { get; set; }
        public string Menu_ID { get; set; }
        public Nullable<bool> View { get; set; }
        public Nullable<bool> Insert { get; set; }
        public Nullable<bool> Update { get; set; }
        public Nullable<bool> Delete { get; set; }
        public Nullable<DateTime> Delete_date { get; set; }
        public string Delete_user { get; set; }
        public Nullable<DateTime> Modify_date { get; set; }
        public string Modify_user { get; set; }
    }
}
