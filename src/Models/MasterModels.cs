/*
 * Form models for the master-data pages: tires, vehicles, locations, suppliers, fleets, employees
 * and tyre statuses. Every field is a string, so numbers and flags such as price, otd or
 * emp_is_active are carried as the text posted. Any conversion or checking is left to whatever
 * receives them.
 */
namespace RFID_TMS.Models
{
    public class MasterTire
    {
        /// <summary>
        /// It has the same field names as the report row DataTire, which adds only created_by and
        /// date_created.
        /// </summary>
        public string tire_type_id { get; set; }
        public string unique_code { get; set; }
        public string otd { get; set; }
        public string lr_single { get; set; }
        public string lr_double { get; set; }
        public string sp_single { get; set; }
        public string sp_double { get; set; }
        public string play_rating { get; set; }
        public string tire_code { get; set; }
        public string tire_name { get; set; }
        public string size { get; set; }
        public string pattern { get; set; }
        public string brand_tire_id { get; set; }
        public string supplier_id { get; set; }
        public string price { get; set; }
    }

    public class MasterVehicle
    {
        /// <summary>
        /// These fields, except vehicle_img, recur in ProcessUtilityForVehicle.
        /// </summary>
        public string vehicle_id { get; set; }
        public string vehicle_name { get; set; }
        public string brand_vhc_id { get; set; }
        public string axis_type { get; set; }
        public string vehicle_type_id { get; set; }
        public string vehicle_img { get; set; }
    }

    public class MasterLocation
    {
        public string location_id { get; set; }
        public string location { get; set; }
        public string location_type_id { get; set; }
        public string area { get; set; }
    }

    public class MasterSupplier
    {
        public string supplier_id { get; set; }
        public string supplier_name { get; set; }
    }

    public class MasterFleet
    {
        /// <summary>
        /// fleet_id, fleet_name and location_type_id recur in ProcessUtilityTireUnit with km and hm
        /// readings.
        /// </summary>
        public string fleet_id { get; set; }
        public string fleet_name { get; set; }
        public string location_type_id { get; set; }
        public string description { get; set; }
        public string data { get; set; }
        /// <summary>
        /// It sits beside data. DataReportChangeVehicle reports a data_old and a data_new for a
        /// fleet_id.
        /// </summary>
        public string data_old { get; set; }
    }

    public class MasterEmployee
    {
        public string emp_id { get; set; }
        public string emp_name { get; set; }
        public string emp_address { get; set; }
        public string emp_pos_code { get; set; }
        public string emp_phone { get; set; }
        public string department_id { get; set; }
        public string emp_email { get; set; }
        public string emp_is_active { get; set; }
    }

    public class MasterTyreStatus
    {
        public string status_id { get; set; }
        public string status_name { get; set; }
        public string status_desc { get; set; }
    }
}
