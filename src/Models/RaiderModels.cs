/*
 * Declares plain data classes for master lists of tyre types, vehicle and tyre brands, axis
 * layouts and reasons, plus a one-field query wrapper. They carry no behaviour or key attributes,
 * and every field is a string, counts included.
 */
namespace RFID_TMS.Models
{
    public class MasterTyreType
    {
        public string tire_type_id { get; set; }
        public string tire_type_name { get; set; }

        public string userid { get; set; }
    }

    public class MasterBrandVehicle
    {
        public string brand_vhc_id { get; set; }
        public string brand_vhc_name { get; set; }
    }

    public class MasterBrandTire
    {
        public string brand_tire_id { get; set; }
        public string brand_tire_name { get; set; }

    }

    public class MasterAxis
    {
        public string axis_type { get; set; }
        /// <summary>
        /// number_of_tire and axis_no are strings, so any arithmetic or comparison by number needs
        /// parsing first.
        /// </summary>
        public string number_of_tire { get; set; }
        public string axis_no { get; set; }
    }

    public class MasterAxisType
    {
        public string axis_type { get; set; }
        public string axis_type_name { get; set; }
        public string data { get; set; }
        /// <summary>
        /// data and is_update are free strings; nothing here restricts their contents.
        /// </summary>
        public string is_update { get; set; }
    }

    public class MasterReason
    {
        public string reason_id { get; set; }
        public string reason_name { get; set; }

    }

    public class queryModel
    {
        public string param { get; set; }
    }
}
