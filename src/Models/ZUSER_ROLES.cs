/*
 * Pairs a RoleId with an Id and reaches the full role through navigation.
 */
namespace RFID_TMS.Models
{
    public class ZUSER_ROLES
    {
        public string RoleId { get; set; }
        public string Id { get; set; }
    
        public virtual ZMASTER_ROLE ZMASTER_ROLE { get; set; }
    }
}
