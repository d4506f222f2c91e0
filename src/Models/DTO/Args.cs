namespace RFID_TMS.Models.DTO
{
    // Argument bodies that MasterController sends to the backend; each property is a JSON key.

    public class cn<T1, T2>
    {
        public cn(T1 supplier_id, T2 user_id) { this.supplier_id = supplier_id; this.user_id = user_id; }
        public T1 supplier_id { get; set; }
        public T2 user_id { get; set; }
    }

    public class co<T1, T2, T3, T4, T5, T6>
    {
        public co(T1 fleet_id, T2 fleet_name, T3 location_type_id, T4 description, T5 data, T6 user_id)
        {
            this.fleet_id = fleet_id; this.fleet_name = fleet_name; this.location_type_id = location_type_id;
            this.description = description; this.data = data; this.user_id = user_id;
        }
        public T1 fleet_id { get; set; }
        public T2 fleet_name { get; set; }
        public T3 location_type_id { get; set; }
        public T4 description { get; set; }
        public T5 data { get; set; }
        public T6 user_id { get; set; }
    }

    public class cp<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13>
    {
        public cp(T1 fleet_id, T2 fleet_name, T3 location_type_id, T4 description, T5 data, T6 km, T7 hm, T8 odometer,
            T9 remark, T10 date_created, T11 user_id, T12 data_old, T13 data_new)
        {
            this.fleet_id = fleet_id; this.fleet_name = fleet_name; this.location_type_id = location_type_id;
            this.description = description; this.data = data; this.km = km; this.hm = hm; this.odometer = odometer;
            this.remark = remark; this.date_created = date_created; this.user_id = user_id; this.data_old = data_old; this.data_new = data_new;
        }
        public T1 fleet_id { get; set; }
        public T2 fleet_name { get; set; }
        public T3 location_type_id { get; set; }
        public T4 description { get; set; }
        public T5 data { get; set; }
        public T6 km { get; set; }
        public T7 hm { get; set; }
        public T8 odometer { get; set; }
        public T9 remark { get; set; }
        public T10 date_created { get; set; }
        public T11 user_id { get; set; }
        public T12 data_old { get; set; }
        public T13 data_new { get; set; }
    }

    public class cq<T1, T2>
    {
        public cq(T1 fleet_id, T2 user_id) { this.fleet_id = fleet_id; this.user_id = user_id; }
        public T1 fleet_id { get; set; }
        public T2 user_id { get; set; }
    }

    public class cr<T1, T2, T3>
    {
        public cr(T1 fleet_id, T2 vehicle_id, T3 user_id) { this.fleet_id = fleet_id; this.vehicle_id = vehicle_id; this.user_id = user_id; }
        public T1 fleet_id { get; set; }
        public T2 vehicle_id { get; set; }
        public T3 user_id { get; set; }
    }

    public class cs<T1, T2, T3, T4>
    {
        public cs(T1 axis_type, T2 number_of_tire, T3 axis_no, T4 user_id)
        {
            this.axis_type = axis_type; this.number_of_tire = number_of_tire; this.axis_no = axis_no; this.user_id = user_id;
        }
        public T1 axis_type { get; set; }
        public T2 number_of_tire { get; set; }
        public T3 axis_no { get; set; }
        public T4 user_id { get; set; }
    }
}
