/*
 * Maps one stored earlier-password record per user, with an integer count.
 */
namespace RFID_TMS.Models
{
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;
    using System.Data.Entity.Spatial;

    public class OLD_PASSWORD
    {
        /// <summary>
        /// As the key, UserId permits one row per user.
        /// </summary>
        [Key]
        public string UserId { get; set; }
        public string old_password { get; set; }
        public int count { get; set; }
    }
}
