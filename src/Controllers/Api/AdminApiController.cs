/*
 * Serves JSON endpoints for menu administration: listing the active menus a role is not yet linked
 * to, linking menus to roles, listing top-level menus, and searching users by name or email. Each
 * read endpoint opens its own SqlConnection from the DefaultConnection string, runs one Dapper
 * query and closes it. setMenu writes through the conDap connection held by the controller
 * instance instead. Failures inside the try blocks come back as a normal JSON body with the
 * exception message in status, not as an HTTP error.
 */
using RFID_TMS.Models.Admin;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.SqlClient;
using System.Linq;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using Dapper;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RFID_TMS.Models;

namespace RFID_TMS.Controllers.Api
{
    public class AdminApiController : ApiController
    {
        /// <summary>
        /// Read once per controller instance; each read endpoint builds its own connection from
        /// this string.
        /// </summary>
        private string con = ConfigurationManager.ConnectionStrings["DefaultConnection"].ToString();

        /// <summary>
        /// Used only by setMenu; Dapper opens this connection for each Execute when it is closed
        /// and closes it again afterwards.
        /// </summary>
        private SqlConnection conDap = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ToString());

        [System.Web.Http.Route("api/AdminApi/getMenu/{Platform}/{Role}/{Parent}")]
        [System.Web.Http.HttpGet]
        public IHttpActionResult getMenu(string Platform, string Role, string Parent)
        {
            try
            {
                string query = "SELECT Menu_ID, Parent, Menu_Name, Sorting,is_handheld, is_web, Status,Flag FROM ZMENU " + Environment.NewLine;
                query += "WHERE Delete_flag = 0 AND Status = 1 AND Flag = 1" + Environment.NewLine;
                // Platform "0" keeps web menus and "1" keeps handheld menus; any other value adds
                // no platform filter, so both kinds are returned.
                if (Platform == "0") { query += "AND is_web = 1" + Environment.NewLine; } else if (Platform == "1") { query += "AND is_handheld = 1" + Environment.NewLine; }
                query += "AND Parent = @Parent" + Environment.NewLine;
                // Leaves out menus already linked to the role in ZMENU_ROLE, so only
                // still-assignable children of Parent are listed; a role with no links gets every
                // active child.
                query += "AND Menu_ID NOT IN (SELECT Menu_ID from ZMENU_ROLE where RoleId = @Role)" + Environment.NewLine;
                query += "ORDER BY Sorting ASC" + Environment.NewLine;

                SqlConnection db = new SqlConnection(con);
                db.Open();
                // Rows come back as dynamic objects that serialize with the column names as keys;
                // commandTimeout 0 removes the time limit.
                List<Object> Data = db.Query<Object>(query, new { Parent = Parent, Role = Role }, commandTimeout: 0).ToList();
                db.Close();
                return Json(new
                {
                    TotalRows = Data.Count,
                    Data = Data
                });
            }
            catch (Exception ex)
            {
                // The error body has a different shape from the success body: it has no TotalRows
                // or Data, and the exception message is in status.
                return Json(new
                {
                    status = ex.Message,
                    msg = ""
                });
            }
        }

        [System.Web.Http.HttpPost]
        public IHttpActionResult setMenu([FromBody] ClsParamSetMenu Menu)
        {
            List<ClsCrudParamSetMenu> ListMenu = new List<ClsCrudParamSetMenu>();
            // Menu.data carries a JSON array as a string. This call sits outside the try block, so
            // a malformed string throws out of the action instead of producing the failed
            // response.
            ListMenu = JsonConvert.DeserializeObject<List<ClsCrudParamSetMenu>>(Menu.data);
            DateTime timenow = DateTime.Now;
            TimeSpan time = DateTime.Now.TimeOfDay;
            string error = "";
            string status = "";
            string pesan = "";
            int res = 0;
            bool TS = true;
            try
            {
                foreach (ClsCrudParamSetMenu item in ListMenu)
                {
                    DateTime Created_date = timenow.Add(time);
                    string Created_user = "";

                    // IF NOT EXISTS skips a RoleId and Menu_ID pair that is already linked, so
                    // resubmitting it adds no row and still counts as success; Submit is always
                    // false, and every item gets the same timenow as Created_date.
                    string query = "IF NOT EXISTS (select TOP 1 RoleId from ZMENU_ROLE where RoleId=@RoleId and Menu_ID = @Menu_ID) INSERT INTO ZMENU_ROLE (RoleId,Menu_ID,[View],[Insert],[Update],[Delete],[Submit],Created_date,Created_user,Delete_date,Delete_user,Modify_date,Modify_user) VALUES (@RoleId,@Menu_ID,@View,@Insert,@Update,@Delete,@Submit,@Created_date,@Created_user,@Delete_date,@Delete_user,@Modify_date,@Modify_user)";
                    res = conDap.Execute(query,
                        new
                        {
                            RoleId = item.RoleId,
                            Menu_ID = item.Menu_ID,
                            View = item.View,
                            Insert = item.Insert,
                            Update = item.Update,
                            Delete = item.Delete,
                            Submit = false,
                            Created_date = timenow,
                            Created_user = Created_user,
                            Delete_date = item.Delete_date,
                            Delete_user = item.Delete_user,
                            Modify_date = item.Modify_date,
                            Modify_user = item.Modify_user
                        });
                }
            }
            catch (Exception ex)
            {
                // The first failing insert ends the loop; rows inserted for earlier items stay in
                // the table even though the response reports failed.
                error = ex.Message;
            }

            // Success depends only on whether an exception occurred; res is not checked, so a
            // batch where every pair already existed still reports success.
            if (error == "")
            {
                status = "success";
                pesan = "Add Menu Role succesfully";
                TS = true;
            }
            else
            {
                status = "failed";
                pesan = error;
                TS = false;
            }
            return Json(new
            {
                status = status,
                msg = pesan,
                ts = TS
            });
        }

        [Route("api/AdminApi/getParentMenu/{Platform}")]
        [System.Web.Http.HttpGet]
        public IHttpActionResult getParentMenu(string Platform)
        {
            try
            {
                // Parent IS NULL selects top-level menus; unlike getMenu, there is no Status, Flag
                // or Delete_flag filter, so deleted entries are included and carry their
                // Delete_flag.
                string query = "SELECT Menu_ID, Menu_Name, Delete_flag, is_handheld, is_web FROM   dbo.ZMENU WHERE Parent IS NULL " + Environment.NewLine;
                if (Platform == "0") { query += "AND is_web = 1" + Environment.NewLine; } else if (Platform == "1") { query += "AND is_handheld = 1" + Environment.NewLine; }
                query += "ORDER BY Menu_ID ASC" + Environment.NewLine;
                SqlConnection db = new SqlConnection(con);
                db.Open();
                List<Object> Data = db.Query<Object>(query, commandTimeout: 0).ToList();
                db.Close();
                return Json(new
                {
                    Data = Data
                });
            }
            catch (Exception ex)
            {
                return Json(new
                {
                    status = ex.Message,
                    msg = ""
                });
            }
        }

        [Route("api/AdminApi/getUsers/{name_user}")]
        [System.Web.Http.HttpGet]
        public IHttpActionResult getUsers(string name_user)
        {
            try
            {
                // Contains-match on Email or Name, so "ann" matches "Joanna"; each row pairs the
                // user Id as value with a "Name - Email" label and is ordered by Id.
                string query = "SELECT DISTINCT Id as value, Name + ' - ' + Email as label,UserId FROM AspNetUsers where Email like '%' + @name_user + '%' or Name like '%' + @name_user + '%' order by value " + Environment.NewLine;

                SqlConnection db = new SqlConnection(con);
                db.Open();
                List<Object> Data = db.Query<Object>(query, new { name_user = name_user }, commandTimeout: 0).ToList();
                db.Close();
                return Json(new
                {
                    Data = Data
                });
            }
            catch (Exception ex)
            {
                return Json(new
                {
                    status = ex.Message,
                    msg = ""
                });
            }
        }
    }
}
