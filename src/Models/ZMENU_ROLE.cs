/*
 * Holds one role's rights on one menu as five nullable flags with audit columns, with at most one
 * row per role and menu pair.
 */
namespace RFID_TMS.Models
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    public class ZMENU_ROLE
    {
        /// <summary>
        /// RoleId and Menu_ID together are the key, as in the table.
        /// </summary>
        [Key, Column(Order = 0)]
        public string RoleId { get; set; }
        /// <summary>
        /// Column Order fixes the key order as RoleId then Menu_ID, which Entity Framework needs
        /// for a key of several parts, as in Find(roleId, menuId).
        /// </summary>
        [Key, Column(Order = 1)]
        public string Menu_ID { get; set; }
        /// <summary>
        /// Each right is nullable, so null stays distinct from an explicit false.
        /// </summary>
        public Nullable<bool> View { get; set; }
        public Nullable<bool> Insert { get; set; }
        public Nullable<bool> Update { get; set; }
        public Nullable<bool> Delete { get; set; }
        public Nullable<bool> Submit { get; set; }
        public Nullable<System.DateTime> Created_date { get; set; }
        public string Created_user { get; set; }
        public Nullable<System.DateTime> Delete_date { get; set; }
        public string Delete_user { get; set; }
        public Nullable<System.DateTime> Modify_date { get; set; }
        public string Modify_user { get; set; }
    }
}
