/*
 * Entity classes for the identity tables, plus a generic one-value wrapper. AccountController
 * finds a user by UserName, checks PasswordHash and uses Id both for the role look-up and as the
 * ticket name. UserId, Name, JobPosition and Phone go into the sign-in claims.
 */
namespace RFID_TMS.Models
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.ComponentModel.DataAnnotations.Schema;

    public class AspNetUsers
    {
        [Key]
        public string Id { get; set; }
        /// <summary>
        /// Distinct from Id, which keys the record and ZUSER_ROLES; UserId travels as a sign-in
        /// claim.
        /// </summary>
        public string UserId { get; set; }
        public string Email { get; set; }
        public bool EmailConfirmed { get; set; }
        public string PasswordHash { get; set; }
        public string SecurityStamp { get; set; }
        public string PhoneNumber { get; set; }
        public bool PhoneNumberConfirmed { get; set; }
        public bool TwoFactorEnabled { get; set; }
        public Nullable<DateTime> LockoutEndDateUtc { get; set; }
        public bool LockoutEnabled { get; set; }
        public int AccessFailedCount { get; set; }
        public string UserName { get; set; }
        public string Name { get; set; }
        public string JobPosition { get; set; }
        public string Phone { get; set; }
        public Nullable<DateTime> CreateDate { get; set; }
    }

    [Table("AspNetRoles")]
    public class AspNetRole
    {
        [Key]
        public string Id { get; set; }
        public string Name { get; set; }
    }

    [Table("AspNetUserClaims")]
    public class AspNetUserClaim
    {
        [Key]
        public int Id { get; set; }
        public string UserId { get; set; }
        public string ClaimType { get; set; }
        public string ClaimValue { get; set; }
    }

    [Table("AspNetUserLogins")]
    public class AspNetUserLogin
    {
        /// <summary>
        /// The key is the three columns together, in the order given.
        /// </summary>
        [Key, Column(Order = 0)]
        public string LoginProvider { get; set; }
        [Key, Column(Order = 1)]
        public string ProviderKey { get; set; }
        [Key, Column(Order = 2)]
        public string UserId { get; set; }
    }

    public class CrudViewModel<T>
    {
        /// <summary>
        /// A request or view model whose single payload is this property, whatever its type.
        /// </summary>
        public T value { get; set; }
    }
}
