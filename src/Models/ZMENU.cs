/*
 * Describes a menu entry with its link, icon, sort position, channel flags and audit columns, plus
 * the role permissions that point to it.
 */
namespace RFID_TMS.Models
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    
    public class ZMENU
    {
        /// <summary>
        /// The permission set starts empty, so role rows can be added to a new menu without a null
        /// check.
        /// </summary>
        public ZMENU()
        {
            this.ZMENU_ROLE = new HashSet<ZMENU_ROLE>();
        }
    
        [Key]
        public string Menu_ID { get; set; }
        public string Parent { get; set; }
        public string Menu_Name { get; set; }
        public string Description { get; set; }
        public string Url { get; set; }
        public Nullable<bool> Status { get; set; }
        /// <summary>
        /// Sorting is nullable, so a menu may have no sort position; how null orders depends on the
        /// query that reads it.
        /// </summary>
        public Nullable<int> Sorting { get; set; }
        public string Flag { get; set; }
        public string Url_Icon { get; set; }
        public Nullable<System.DateTime> Created_date { get; set; }
        public string Created_user { get; set; }
        public Nullable<System.DateTime> Modify_date { get; set; }
        public string Modify_user { get; set; }
        public Nullable<System.DateTime> Delete_date { get; set; }
        public string Delete_user { get; set; }
        public Nullable<bool> Delete_flag { get; set; }
        /// <summary>
        /// is_handheld and is_web are separate nullable flags, so a menu can be marked for both,
        /// either, neither, or left unset.
        /// </summary>
        public Nullable<bool> is_handheld { get; set; }
        public Nullable<bool> is_web { get; set; }
        public virtual ICollection<ZMENU_ROLE> ZMENU_ROLE { get; set; }
    }
}
