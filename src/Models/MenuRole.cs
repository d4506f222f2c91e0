/*
 * Holds one role-to-menu row: four nullable byte action values, an active status, a sort order, a
 * flag and icon string, and audit fields for creation, modification and deletion.
 */
namespace RFID_TMS.Models
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Data.Entity.Spatial;

    public class MenuRole
    {
        public string RoleId { get; set; }
        public string Menu_ID { get; set; }
        /// <summary>
        /// View, Insert, Delete and Submit are nullable bytes, so a missing value (null) stays
        /// distinct from 0 and readers must handle both.
        /// </summary>
        public Nullable<byte> View { get; set; }
        public Nullable<byte> Insert { get; set; }
        public Nullable<byte> Delete { get; set; }
        public Nullable<byte> Submit { get; set; }
        public Nullable<bool> Status { get; set; }
        public Nullable<int> Sorting { get; set; }
        public string Flag { get; set; }
        public string Url_Icon { get; set; }
        public Nullable<System.DateTime> Created_date { get; set; }
        public string Created_user { get; set; }
        public Nullable<System.DateTime> Modify_date { get; set; }
        public string Modify_user { get; set; }
        /// <summary>
        /// Delete_date, Delete_user and Delete_flag are independent nullable fields; nothing in
        /// this class keeps them consistent.
        /// </summary>
        public Nullable<System.DateTime> Delete_date { get; set; }
        public string Delete_user { get; set; }
        public Nullable<bool> Delete_flag { get; set; }
    }
}
