/*
 * Describes a role that links out to its per-menu permissions and to its user assignments.
 */
namespace RFID_TMS.Models
{
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    
    public class ZMASTER_ROLE
    {
        /// <summary>
        /// Both collections start as empty sets, so a new role can take children without null
        /// checks.
        /// </summary>
        public ZMASTER_ROLE()
        {
            this.ZMENU_ROLE = new HashSet<ZMENU_ROLE>();
            this.ZUSER_ROLES = new HashSet<ZUSER_ROLES>();
        }
    
        [Key]
        public string RoleId { get; set; }
        public string Role_Description { get; set; }
        public string group { get; set; }
        public virtual ICollection<ZMENU_ROLE> ZMENU_ROLE { get; set; }
        public virtual ICollection<ZUSER_ROLES> ZUSER_ROLES { get; set; }
    }
}
