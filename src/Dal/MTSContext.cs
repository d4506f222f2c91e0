/*
 * Exposes user, role, claim, login, menu, menu-role, user-role and old-password entities as Entity
 * Framework sets that are queried and saved through one context; the table names come from the
 * model setup below.
 */
using RFID_TMS.Models;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration.Conventions;
using System.Data.Entity.Spatial;
using System.Web;

namespace RFID_TMS.Dal
{
    public class MTSContext : DbContext
    {

        /// <summary>
        /// Entity Framework reads "MTSContext" as a configured connection-string name and otherwise
        /// as a database name.
        /// </summary>
        public MTSContext() : base("MTSContext") { }

        public System.Data.Entity.DbSet<RFID_TMS.Models.AspNetUsers> AspNetUsers { get; set; }

        public System.Data.Entity.DbSet<RFID_TMS.Models.AspNetRole> AspNetRoles { get; set; }

        public System.Data.Entity.DbSet<RFID_TMS.Models.AspNetUserClaim> AspNetUserClaims { get; set; }

        public System.Data.Entity.DbSet<RFID_TMS.Models.AspNetUserLogin> AspNetUserLogins { get; set; }

        public System.Data.Entity.DbSet<RFID_TMS.Models.ZMASTER_ROLE> ZMASTER_ROLE { get; set; }

        public System.Data.Entity.DbSet<RFID_TMS.Models.ZMENU> ZMENU { get; set; }

        public System.Data.Entity.DbSet<RFID_TMS.Models.ZMENU_ROLE> ZMENU_ROLE { get; set; }

        public System.Data.Entity.DbSet<RFID_TMS.Models.ZUSER_ROLES> ZUSER_ROLES { get; set; }

        public System.Data.Entity.DbSet<RFID_TMS.Models.OLD_PASSWORD> OLD_PASSWORD { get; set; }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Without this, tables would take pluralized entity class names; with it removed,
            // ZMENU maps to a table named ZMENU unless another mapping overrides it.
            modelBuilder.Conventions.Remove<PluralizingTableNameConvention>();
        }

    }
}
