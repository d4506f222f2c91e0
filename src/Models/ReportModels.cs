/*
 * Result shapes for the report exports. Each Root* class has one list named data, matching the
 * {"data": [...]} object the backend Store builds for its look-up replies. Script replies add
 * success and message beside that list. Every field is a string. Script results convert each
 * column with ToString, with database null becoming JSON null. The Store's filters compare values
 * as text, so a JSON number such as 5 matches the value "5".
 */
using System.Collections.Generic;

namespace RFID_TMS.Models.ReportModels
{
    // Each export reads the backend reply as a Root* object and renders its data rows (Data*),
    // whose fields are those of the records that the matching process or master page stores.

    public class RootTire
    {
        /// <summary>
        /// Empty, not missing, when no record passes the filters, since list, rows and join replies
        /// always carry the array. get and detail instead answer 404 with a success=false error
        /// object.
        /// </summary>
        public List<DataTire> data { get; set; }
    }

    /// <summary>
    /// MasterTire's fields plus created_by and date_created.
    /// </summary>
    public class DataTire
    {
        public string tire_code { get; set; }
        public string tire_name { get; set; }
        public string brand_tire_id { get; set; }
        public string supplier_id { get; set; }
        public string tire_type_id { get; set; }
        public string unique_code { get; set; }
        public string size { get; set; }
        public string pattern { get; set; }
        public string otd { get; set; }
        public string lr_single { get; set; }
        public string lr_double { get; set; }
        public string sp_single { get; set; }
        public string sp_double { get; set; }
        public string play_rating { get; set; }
        public string price { get; set; }
        public string created_by { get; set; }
        /// <summary>
        /// Text in whatever form the record holds; when the Store fills it, the form is yyyy-MM-dd
        /// HH:mm:ss. The from and to filters parse it with the invariant culture. They drop records
        /// whose date will not parse and let through records that have no date_created at all.
        /// </summary>
        public string date_created { get; set; }
    }

    public class RootDataMasterTyre
    {
        public List<DataMasterTyre> data { get; set; }
    }

    /// <summary>The same row as DataTire.</summary>
    public class DataMasterTyre : DataTire
    {
    }

    public class RootTireRegister
    {
        public List<DataTireRegister> data { get; set; }
    }

    /// <summary>
    /// It extends ProcessRegister's fields with receive_id, truck_id, position_id and insert_id.
    /// </summary>
    public class DataTireRegister
    {
        public string tire_id { get; set; }
        public string rfid { get; set; }
        /// <summary>
        /// The Store's filters ignore a location_id look-up value of 0 or empty, so every location
        /// is returned. A term value matches a row when any of its fields contains it, ignoring
        /// case.
        /// </summary>
        public string location_id { get; set; }
        public string receive_id { get; set; }
        public string truck_id { get; set; }
        public string position_id { get; set; }
        public string insert_id { get; set; }
        /// <summary>
        /// A to bound drops its time and admits records up to the next midnight, so a to value at
        /// 09:00 still admits a record at 23:30 that day. from compares against the start of its
        /// day.
        /// </summary>
        public string date_created { get; set; }
    }

    public class RootTireActivity
    {
        public List<DataTireActivity> data { get; set; }
    }

    /// <summary>
    /// Base row for the six report types below, which add no fields. sam_id and created_by_id come
    /// on top of what modelSetMaintenance posts.
    /// </summary>
    public class DataTireActivity
    {
        public string sam_id { get; set; }
        public string tire_id { get; set; }
        public string new_tire_id { get; set; }
        public string vehicle_id { get; set; }
        public string axis_id { get; set; }
        public string location_id { get; set; }
        public string inspect_setup_id { get; set; }
        public string area_damage_id { get; set; }
        public string reason_id { get; set; }
        public string data_observation { get; set; }
        public string notes { get; set; }
        public string km { get; set; }
        public string time_start { get; set; }
        public string time_end { get; set; }
        public string created_by_id { get; set; }
        public string date_created { get; set; }
    }

    public class RootTireInspection
    {
        public List<DataTireInspection> data { get; set; }
    }

    /// <summary>The same row as DataTireActivity.</summary>
    public class DataTireInspection : DataTireActivity
    {
    }

    public class RootDataReportService
    {
        public List<DataReportService> data { get; set; }
    }

    /// <summary>The same row as DataTireActivity.</summary>
    public class DataReportService : DataTireActivity
    {
    }

    public class RootDataReportMaintenance
    {
        public List<DataReportMaintenance> data { get; set; }
    }

    /// <summary>The same row as DataTireActivity.</summary>
    public class DataReportMaintenance : DataTireActivity
    {
    }

    public class RootDataReportTop5Tread
    {
        public List<DataReportTop5Tread> data { get; set; }
    }

    /// <summary>The same row as DataTireActivity.</summary>
    public class DataReportTop5Tread : DataTireActivity
    {
    }

    public class RootDataReportChangeTyre
    {
        public List<DataReportChangeTyre> data { get; set; }
    }

    /// <summary>The same row as DataTireActivity.</summary>
    public class DataReportChangeTyre : DataTireActivity
    {
    }

    public class RootDataReportChangeTyrePerformance
    {
        public List<DataReportChangeTyrePerformance> data { get; set; }
    }

    /// <summary>The same row as DataTireActivity.</summary>
    public class DataReportChangeTyrePerformance : DataTireActivity
    {
    }

    public class RootReceive
    {
        public List<DataReceive> data { get; set; }
    }

    /// <summary>
    /// One row per detail line: the record's header fields are repeated beside each line's
    /// serial_number and tire_code. The Store's rows operation gives this shape and leaves out any
    /// record field whose text starts with "[", such as the data array itself.
    /// </summary>
    public class DataReceive
    {
        public string receive_no { get; set; }
        public string date_created { get; set; }
        public string supplier_id { get; set; }
        public string description { get; set; }
        public string location_id { get; set; }
        public string serial_number { get; set; }
        public string tire_code { get; set; }
    }

    public class RootDataReportConsignment
    {
        public List<DataReportConsignment> data { get; set; }
    }

    /// <summary>
    /// It has the same shape as DataReceive, keyed by cons_rcv_no.
    /// </summary>
    public class DataReportConsignment
    {
        public string cons_rcv_no { get; set; }
        public string date_created { get; set; }
        public string supplier_id { get; set; }
        public string description { get; set; }
        public string location_id { get; set; }
        public string serial_number { get; set; }
        public string tire_code { get; set; }
    }

    public class RootReportVehicleReg
    {
        public List<DataReportVehicleReg> data { get; set; }
    }

    /// <summary>
    /// register_id and created_by_id join the fields RegisterVehcile posts.
    /// </summary>
    public class DataReportVehicleReg
    {
        public string register_id { get; set; }
        public string vehicle_id { get; set; }
        public string rfid { get; set; }
        public string location_id { get; set; }
        public string created_by_id { get; set; }
        public string date_created { get; set; }
    }

    public class RootDataReportOutbound
    {
        public List<DataReportOutbound> data { get; set; }
    }

    /// <summary>
    /// It has the same fields as DataReportInbound apart from the name of the id.
    /// </summary>
    public class DataReportOutbound
    {
        public string outbound_id { get; set; }
        public string location_id { get; set; }
        public string description { get; set; }
        public string created_by_id { get; set; }
        public string serial_number { get; set; }
        public string tire_code { get; set; }
        public string date_created { get; set; }
    }

    public class RootDataReportInbound
    {
        public List<DataReportInbound> data { get; set; }
    }

    public class DataReportInbound
    {
        public string inbound_id { get; set; }
        public string location_id { get; set; }
        public string description { get; set; }
        public string created_by_id { get; set; }
        public string serial_number { get; set; }
        public string tire_code { get; set; }
        public string date_created { get; set; }
    }

    public class RootDataReportScrap
    {
        public List<DataReportScrap> data { get; set; }
    }

    /// <summary>
    /// ProcessScrap's fields plus scrap_id and created_by_id.
    /// </summary>
    public class DataReportScrap
    {
        public string scrap_id { get; set; }
        public string tire_id { get; set; }
        public string area_damage_id { get; set; }
        public string reason_id { get; set; }
        public string description { get; set; }
        public string created_by_id { get; set; }
        public string date_created { get; set; }
    }

    public class RootDataReportDisposal
    {
        public List<DataReportDisposal> data { get; set; }
    }

    /// <summary>
    /// It has a tire_id on each row, while ProcessDisposal posts only a data field for its lines.
    /// </summary>
    public class DataReportDisposal
    {
        public string disposal_id { get; set; }
        public string location_id { get; set; }
        public string description { get; set; }
        public string created_by_id { get; set; }
        public string tire_id { get; set; }
        public string date_created { get; set; }
    }

    public class RootDataReportTyreLoose
    {
        public List<DataReportTyreLoose> data { get; set; }
    }

    public class DataReportTyreLoose
    {
        public string letter_no { get; set; }
        public string letter_date { get; set; }
        public string shift_groud_merch { get; set; }
        public string location_id { get; set; }
        public string vehicle_id { get; set; }
        public string mechanic { get; set; }
        public string description { get; set; }
        public string user_created { get; set; }
        public string serial_number { get; set; }
        public string tire_code { get; set; }
        public string date_created { get; set; }
    }

    public class RootDataReportTyreFound
    {
        public List<DataReportTyreFound> data { get; set; }
    }

    /// <summary>
    /// It mirrors DataReportTyreLoose, with finder and qty_found in place of vehicle_id and
    /// mechanic.
    /// </summary>
    public class DataReportTyreFound
    {
        public string letter_no { get; set; }
        public string letter_date { get; set; }
        public string shift_groud_merch { get; set; }
        public string location_id { get; set; }
        public string finder { get; set; }
        public string qty_found { get; set; }
        public string description { get; set; }
        public string user_created { get; set; }
        public string serial_number { get; set; }
        public string tire_code { get; set; }
        public string date_created { get; set; }
    }

    public class RootDataReportUserLog
    {
        public List<DataReportUserLog> data { get; set; }
    }

    public class DataReportUserLog
    {
        public string log_id { get; set; }
        public string user_id { get; set; }
        public string activity { get; set; }
        public string date_created { get; set; }
    }

    public class RootDataReportChangeVehicle
    {
        public List<DataReportChangeVehicle> data { get; set; }
    }

    /// <summary>
    /// fleet_id, fleet_name, description and data_old share MasterFleet's names; remark and
    /// data_new have no counterpart there.
    /// </summary>
    public class DataReportChangeVehicle
    {
        public string vhc_change_no { get; set; }
        public string fleet_id { get; set; }
        public string fleet_name { get; set; }
        public string description { get; set; }
        public string remark { get; set; }
        public string data_old { get; set; }
        public string data_new { get; set; }
        public string user_id { get; set; }
        public string date_created { get; set; }
    }

    public class RootDataScheduleGroup
    {
        public List<DataScheduleGroup> data { get; set; }
    }

    /// <summary>
    /// These rows carry year, month and date themselves, so the Store's filters compare them as
    /// text, ignoring case. Only a record lacking such a field has it read from date_created, and a
    /// date_created that will not parse lets that record through.
    /// </summary>
    public class DataScheduleGroup
    {
        public string year { get; set; }
        public string month { get; set; }
        public string date { get; set; }
        public string location_id { get; set; }
        public string group_id { get; set; }
        public string shift_id { get; set; }
        public string date_created { get; set; }
    }
}
