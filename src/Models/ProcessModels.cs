/*
 * Form models for the process pages, one per transaction type, all with string fields. Many carry
 * a data field with their detail lines as JSON array text. date_created may be left empty, because
 * the backend Store fills an empty one with the current time as yyyy-MM-dd HH:mm:ss. When the same
 * record is stored again through its set operation, the Store keeps the date it was first stored.
 */
namespace RFID_TMS.Models
{
    public class ProcessReceive
    {
        public string receive_no { get; set; }
        public string date_created { get; set; }
        public string supplier_id { get; set; }
        public string description { get; set; }
        public string data_detail_serial_number { get; set; }
        public string qty_record { get; set; }
        public string tire_code { get; set; }
        /// <summary>
        /// Detail lines as JSON array text. When the Store lists rows it parses a record's data
        /// this way and merges each line with the record's scalar fields. DataReceive has that
        /// merged shape, with one serial_number and tire_code per row under the receive_no header.
        /// </summary>
        public string data { get; set; }
    }

    public class ProcessConsignment
    {
        public string cons_rcv_no { get; set; }
        public string date_created { get; set; }
        public string supplier_id { get; set; }
        public string description { get; set; }
        public string data { get; set; }
        public string data_detail_serial_number { get; set; }
    }

    public class ProcessRegister
    {
        public string tire_id { get; set; }
        public string date_created { get; set; }
        public string rfid { get; set; }
        public string location_id { get; set; }
    }

    /// <summary>
    /// It has the same fields as ProcessRegister, with vehicle_id in place of tire_id.
    /// DataReportVehicleReg returns them with register_id and created_by_id.
    /// </summary>
    public class RegisterVehcile
    {
        public string vehicle_id { get; set; }
        public string date_created { get; set; }
        public string rfid { get; set; }
        public string location_id { get; set; }
    }

    public class ProcessInbound
    {
        public string location_id { get; set; }
        public string date_created { get; set; }
        public string description { get; set; }
        public string data { get; set; }
    }

    /// <summary>
    /// It has the same shape as ProcessInbound.
    /// </summary>
    public class ProcessOutbound
    {
        public string location_id { get; set; }
        public string date_created { get; set; }
        public string description { get; set; }
        public string data { get; set; }
    }

    /// <summary>
    /// A single tire per scrap, with no data lines. DataReportScrap keeps tire_id at record level
    /// as well.
    /// </summary>
    public class ProcessScrap
    {
        public string date_created { get; set; }
        public string tire_id { get; set; }
        public string area_damage_id { get; set; }
        public string description { get; set; }
        public string reason_id { get; set; }
    }

    public class ProcessDisposal
    {
        public string date_created { get; set; }
        public string description { get; set; }
        public string location_id { get; set; }
        public string data { get; set; }
    }

    /// <summary>
    /// It holds every field DataTireActivity reports except sam_id and created_by_id.
    /// </summary>
    public class modelSetMaintenance
    {
        public string inspect_setup_id { get; set; }
        public string area_damage_id { get; set; }
        public string date_created { get; set; }
        public string reason_id { get; set; }
        public string data_observation { get; set; }
        public string vehicle_id { get; set; }
        public string axis_id { get; set; }
        public string location_id { get; set; }
        public string tire_id { get; set; }
        public string new_tire_id { get; set; }
        public string notes { get; set; }
        public string km { get; set; }
        public string time_start { get; set; }
        public string time_end { get; set; }
    }

    /// <summary>
    /// DataReportTyreLoose drops photo and data and adds user_created. It has one serial_number and
    /// tire_code per row, the shape of data lines merged into their letter.
    /// </summary>
    public class modelLoose
    {
        public string letter_no { get; set; }
        public string letter_date { get; set; }
        public string shift_groud_merch { get; set; }
        public string location_id { get; set; }
        public string vehicle_id { get; set; }
        public string mechanic { get; set; }
        public string description { get; set; }
        public string photo { get; set; }
        public string date_created { get; set; }
        public string data { get; set; }
    }

    /// <summary>
    /// Like modelLoose, with finder and qty_found in place of vehicle_id and mechanic.
    /// </summary>
    public class modelFound
    {
        public string letter_no { get; set; }
        public string letter_date { get; set; }
        public string shift_groud_merch { get; set; }
        public string location_id { get; set; }
        public string finder { get; set; }
        public string qty_found { get; set; }
        public string description { get; set; }
        public string photo { get; set; }
        public string date_created { get; set; }
        public string data { get; set; }
    }

    public class ProcessTyreStockLocation
    {
        public string date_created { get; set; }
        public string location_id { get; set; }
        public string data { get; set; }
    }

    /// <summary>
    /// MasterFleet's identifying fields plus km and hm readings. ProcessFleetOdmeter posts just
    /// fleet_id with km and hm.
    /// </summary>
    public class ProcessUtilityTireUnit
    {
        public string fleet_id { get; set; }
        public string fleet_name { get; set; }
        public string location_type_id { get; set; }
        public string date_created { get; set; }
        public string km { get; set; }
        public string hm { get; set; }
        public string description { get; set; }
        public string data { get; set; }
    }

    public class ProcessUtilityForVehicle
    {
        /// <summary>
        /// MasterVehicle's fields without vehicle_img, plus rfid, date_created and data lines.
        /// </summary>
        public string vehicle_id { get; set; }
        public string vehicle_name { get; set; }
        public string vehicle_type_id { get; set; }
        public string date_created { get; set; }
        public string axis_type { get; set; }
        public string rfid { get; set; }
        public string brand_vhc_id { get; set; }
        public string data { get; set; }
    }

    public class ProcessFleetOdmeter
    {
        public string fleet_id { get; set; }
        public string date_created { get; set; }
        public string km { get; set; }
        public string hm { get; set; }
    }
}
