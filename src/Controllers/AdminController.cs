/*
 * Serves the user-management area: navigation menus, roles, which menus each role may use, and
 * which role each user holds. Page actions set session timeout and layout values in ViewBag, then
 * check the session's RoleId against the page names returned by getRoleMenu before returning a
 * view. JSON endpoints feed client grids with rows numbered from 1 in an Ids field. Save and
 * delete endpoints reply with an object holding message (success flag), keterangan (status text)
 * and usually response (the affected entity). All reads and writes go through one Entity Framework
 * context per controller instance, except one raw SQL delete run through Dapper on the configured
 * connection string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Microsoft.AspNet.Identity;
using RFID_TMS.Models;
using System.Configuration;
using RFID_TMS.Dal;
using Dapper;
using System.Data.SqlClient;
using System.Data.Entity.Validation;
using RFID_TMS.Models.Extensions;

namespace RFID_TMS.Controllers
{
    [Authorize]
    public partial class AdminController : Controller
    {
        /// <summary>
        /// Directory value from the pathdir app setting, handed to several views through
        /// ViewBag.pathDir.
        /// </summary>
        string pathDir = ConfigurationManager.AppSettings["pathdir"];
        /// <summary>
        /// Connection string used only by the Dapper delete in Delete_MenuRole; every other query
        /// uses db.
        /// </summary>
        private string con = ConfigurationManager.ConnectionStrings["DefaultConnection"].ToString();
        /// <summary>
        /// One context per controller instance, shared by every action in the request and disposed
        /// in Dispose below.
        /// </summary>
        private MTSContext db = new MTSContext();
        /// <summary>
        /// Session timeout applied by the page actions; HttpSessionState.Timeout is measured in
        /// minutes, so this is one hour.
        /// </summary>
        int sessionTime = 60;
        // GET: Admin
        public ActionResult Index()
        {
            return View();
        }

        /// <summary>
        /// Builds the error text that the save actions return when model binding failed; an empty
        /// string means the model is valid.
        /// </summary>
        private string GetErrorsStr()
        {
            var msgStr = "";

            // Each entry with errors overwrites msgStr, so the result is the first error of the
            // last invalid field, not a list of all errors.
            foreach (ModelState modelState in ModelState.Values)
            {
                if (modelState.Errors.Count > 0)
                {
                    msgStr = modelState.Errors[0].ErrorMessage;
                }
            }
            return msgStr;
        }

        #region Menu

        //menu//
        public ActionResult Menu()
        {
            Session.Timeout = sessionTime;
            ViewBag.submenu = "Menu";
            ViewBag.menu = "User Management";
            ViewBag.menu_icon = "user_c.png";
            ViewBag.pathDir = pathDir;

            // Only top-level menus (no Parent) flagged for the web are offered as parent choices
            // in the view.
            var ListParent = db.ZMENU.Where(t => t.Parent == null && t.is_web == true).ToList();
            ViewBag.ListParent = ListParent;

            return View();
        }

        [HttpGet]
        public JsonResult ListMenu()
        {
            // Self-join pairs each menu with its parent row to get Parent_Name; as an inner join
            // it drops every menu whose Parent is null, so top-level menus never appear in this
            // list.
            var queryData = db.ZMENU
                        .Join(db.ZMENU,
                                k => k.Parent,
                                m => m.Menu_ID,
                                (k, m) => new
                                {
                                    Menu_ID = k.Menu_ID,
                                    Parent = k.Parent,
                                    Parent_Name = m.Menu_Name,
                                    Menu_Name = k.Menu_Name,
                                    Description = k.Description,                      
                                    Url = k.Url,
                                    Status = k.Status,
                                    Sorting = k.Sorting,
                                    Flag = k.Flag
                                }).ToList();

            // The indexed Select overload runs in memory after ToList, numbering rows 1, 2, 3 in
            // the order the database returned them.
            var queryDataList = queryData.AsEnumerable()
               .Select((k, ridx) => new
               {
                   Ids = (ridx + 1),
                   Menu_ID = k.Menu_ID,
                   Parent = k.Parent,
                   Parent_Name = k.Parent_Name,
                   Menu_Name = k.Menu_Name,
                   Description = k.Description,
                   Url = k.Url,
                   Status = k.Status,
                   Sorting = k.Sorting,
                   Flag = k.Flag
               });

            return Json(queryDataList, JsonRequestBehavior.AllowGet);
        }

        [HttpGet]
        public JsonResult ListMenuFilter(string parent)
        {
            // Turns off proxy creation on the shared context for the rest of this controller
            // instance, not only for this query.
            db.Configuration.ProxyCreationEnabled = false;

            // Same parent join as ListMenu, narrowed to the children of one parent; passing a
            // top-level menu's ID returns its direct children, while a null parent returns nothing
            // because root rows are dropped by the join.
            var queryData = db.ZMENU
                        .Join(db.ZMENU,
                                k => k.Parent,
                                m => m.Menu_ID,
                                 (k, m) => new { k, m })
                        .Where(km => km.k.Parent == parent)
                        .Select(km => new
                        {
                            Menu_ID = km.k.Menu_ID,
                            Parent = km.k.Parent,
                            Parent_Name = km.m.Menu_Name,
                            Menu_Name = km.k.Menu_Name,
                            Description = km.k.Description,                                 
                            Url = km.k.Url,
                            Status = km.k.Status,
                            Sorting = km.k.Sorting,
                            Flag = km.k.Flag
                        }).ToList();

            var queryDataList = queryData.AsEnumerable()
               .Select((k, ridx) => new
               {
                   Ids = (ridx + 1),
                   Menu_ID = k.Menu_ID,
                   Parent = k.Parent,
                   Parent_Name = k.Parent_Name,
                   Menu_Name = k.Menu_Name,
                   Description = k.Description,
                   Url = k.Url,
                   Status = k.Status,
                   Sorting = k.Sorting,
                   Flag = k.Flag
               });

            return Json(queryDataList.ToList(), JsonRequestBehavior.AllowGet);
        }

        [HttpGet]
        public JsonResult getListMenu(string Menu_ID)
        {
            // Proxy creation is turned off here as well, which also affects any later query made
            // through db in this request.
            db.Configuration.ProxyCreationEnabled = false;

            // Looks up one menu by ID together with its parent's name; a top-level menu yields an
            // empty list because it has no parent row to join.
            var queryData = db.ZMENU
                            .Join(db.ZMENU,
                                    k => k.Parent,
                                    m => m.Menu_ID,
                                    (k, m) => new { k, m })
                            .Where(km => km.k.Menu_ID == Menu_ID)
                            .Select(km => new
                            {
                                Menu_ID = km.k.Menu_ID,
                                Parent = km.k.Parent,
                                Parent_Name = km.m.Menu_Name,
                                Menu_Name = km.k.Menu_Name,
                                Description = km.k.Description,                                     
                                Url = km.k.Url,
                                Status = km.k.Status,
                                Sorting = km.k.Sorting,
                                Flag = km.k.Flag
                            }).ToList();

            // Status is sent as its string form (for a bool, "True" or "False") so the client edit
            // form can bind it as text.
            var queryDataList = queryData.AsEnumerable()
                        .Select((k, ridx) => new
                        {
                            Ids = (ridx + 1),
                            Menu_ID = k.Menu_ID,
                            Parent = k.Parent,
                            Parent_Name = k.Parent_Name,
                            Menu_Name = k.Menu_Name,
                            Description = k.Description,
                            Url = k.Url,
                            Status = k.Status.ToString(),
                            Sorting = k.Sorting,
                            Flag = k.Flag
                        });

            return Json(queryDataList.ToList(), JsonRequestBehavior.AllowGet);
        }

        [HttpPost]
        [MasterController.ValidateHeaderAntiForgeryToken]
        public JsonResult UpdateMenu(ZMENU mn)
        {
            // A session without RoleId is checked as "nothing"; when the role's menu list lacks
            // "Menu" the call returns 0, the same value a save that changed nothing would return.
            if (!getRoleMenu((Session["RoleId"] ?? "nothing").ToString()).Contains("Menu")) return Json(0);
            ZMENU menu = new ZMENU();
            // First throws when no menu has this ID, so an unknown ID ends the request with an
            // exception rather than a JSON reply.
            menu = db.ZMENU.First(p => p.Menu_ID == mn.Menu_ID);
            // Only name, parent, description, URL and status are copied from the posted model;
            // Sorting, Flag and the delete fields keep their stored values.
            menu.Menu_Name = mn.Menu_Name;
            menu.Parent = mn.Parent;
            menu.Description = mn.Description;
            menu.Url = mn.Url;
            menu.Status = mn.Status;
            menu.Modify_date = DateTime.Now;
            // SaveChanges returns the number of entries written, so the client gets a positive
            // count on success and 0 when nothing changed.
            var result = db.SaveChanges();
            return Json(result, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Soft delete: the row stays in ZMENU and is only marked disabled and deleted.
        /// </summary>
        [HttpPost]
        [MasterController.ValidateHeaderAntiForgeryToken]
        public JsonResult DeleteMenu(string Menu_ID)
        {
            if (!getRoleMenu((Session["RoleId"] ?? "nothing").ToString()).Contains("Menu")) return Json(0);
            ZMENU model = new ZMENU();
            // First throws when the ID is unknown, as in UpdateMenu.
            model = db.ZMENU.First(p => p.Menu_ID == Menu_ID);
            model.Status = false;
            model.Modify_date = DateTime.Now;
            model.Delete_date = DateTime.Now;
            // The list endpoints above do not filter on Delete_flag, so a soft-deleted menu still
            // appears in them with Status false.
            model.Delete_flag = true;
            var result = db.SaveChanges();
            return Json(result, JsonRequestBehavior.AllowGet);
        }
        #endregion

        #region Role

        /// <summary>
        /// Page for role maintenance, shown only when the current role's menu list contains "Role".
        /// </summary>
        public ActionResult Role()
        {

            Session.Timeout = sessionTime;

            ViewBag.submenu = "Role";
            ViewBag.menu = "User Management";
            ViewBag.menu_icon = "user_c.png";
            ViewBag.pathDir = pathDir;

            string pageName = "Role";
            // A missing RoleId falls back to "nothing", which getRoleMenu receives like any other
            // role ID.
            object objectVal = Session["RoleId"];
            string currentRoleId = "";
            if (objectVal != null)
            {
                currentRoleId = objectVal.ToString();
            }
            else
            {
                currentRoleId = "nothing";
            }
            List<string> listMenu = getRoleMenu(currentRoleId);

            bool isPageExist = listMenu.Contains(pageName);
            if (isPageExist)
            {
                return View();
            }
            else
            {
                // With more than one allowed menu the user is sent to another page; getOneMenuName
                // must return "Controller/Action", e.g. "Admin/Menu" splits into ["Admin","Menu"]
                // and redirects to action Menu on Admin.
                if (listMenu.Count > 1)
                {
                    string userId=User.Identity.GetUserId();
                    string onemenu = getOneMenuName(userId);
                    string[] menuarr = onemenu.Split('/');
                    return RedirectToAction(menuarr[1], menuarr[0]);
                }
                else
                {
                    // With one or no allowed menus the user is sent back to login.
                    return RedirectToAction("Login", "Account");
                }

            }

        }

        /// <summary>
        /// Returns all roles, or only the role with the given id, for the role grid and role
        /// drop-downs.
        /// </summary>
        [HttpGet]
        public JsonResult ListRole(string id = null)
        {

            var queryData = Enumerable.Empty<ZMASTER_ROLE>();
            var quc = db.ZMASTER_ROLE;
            if (id != null)
            {
                // Filtering runs in the database, but ordering by description runs in memory after
                // ToList; with roles "Admin" and "Guest" the rows come out Ids 1 and 2 in that
                // order.
                queryData = quc.Where(a => a.RoleId == id).ToList().OrderBy(t => t.Role_Description);
            }
            else
            {
                queryData = quc.ToList().OrderBy(t => t.Role_Description);
            }


            var queryDataList = queryData.AsEnumerable()
                .Select((k, ridx) => new
                {
                    Ids = (ridx + 1),
                    RoleId = k.RoleId,
                    Role_Description = k.Role_Description,
                });

            return Json(queryDataList, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Creates a role; binding errors are returned before anything is written, with message
        /// false and an empty response.
        /// </summary>
        [HttpPost]
        public ActionResult Save_Role(ZMASTER_ROLE model)
        {
            ZMASTER_ROLE response = new ZMASTER_ROLE();
            bool message = false;
            string keterangan = "";
            keterangan = GetErrorsStr();
            if (keterangan != "")
            {
                var js = Json(new { message, keterangan, response });
                return js;
            }

            var newrole = model;
            // The key is always generated here as an upper-case GUID string, replacing any RoleId
            // the client posted.
            newrole.RoleId = Guid.NewGuid().ToString().ToUpper();
            newrole.Role_Description = model.Role_Description;

            // The posted model object itself is added to the context and then returned as
            // response, carrying the new RoleId back to the client.
            db.ZMASTER_ROLE.Add(newrole);
            db.SaveChanges();

            response = newrole;
            keterangan = "Save Succesfully";
            message = true;
            var json = Json(new { message, keterangan, response });
            return json;
        }

        /// <summary>
        /// Renames a role; any failure, including an unknown RoleId that makes First throw, is
        /// reported as "Edit Failed" followed directly by the exception text, with no separator.
        /// </summary>
        public ActionResult Edit_Role(ZMASTER_ROLE model)
        {
            ZMASTER_ROLE result = new ZMASTER_ROLE();
            bool message = false;
            string keterangan = "";

            ZMASTER_ROLE updaterole = new ZMASTER_ROLE();
            int x;
            try
            {
                updaterole = db.ZMASTER_ROLE.First(p => p.RoleId == model.RoleId);
                updaterole.Role_Description = model.Role_Description;

                x = db.SaveChanges();

                result = updaterole;
                keterangan = "Edit Succesfully";
                message = true;            
            }
            catch (Exception ex)
            {
                keterangan = "Edit Failed" + ex.Message;
                message = false;
                result = null;
            }


            // Only message and keterangan are returned; the updated entity in result is not sent
            // back.
            var js = Json(new { message, keterangan });
            return js;
        }


        /// <summary>
        /// Hard delete of a role row, returning the removed entity as response.
        /// </summary>
        public ActionResult Delete_Role(ZMASTER_ROLE model)
        {
            ZMASTER_ROLE result = new ZMASTER_ROLE();
            bool message = false;
            string keterangan = "";

            try
            {
                var deleterole = new ZMASTER_ROLE();
                // First throws InvalidOperationException when no role matches; that is not the
                // exception type caught below, so it propagates out of the action.
                deleterole = db.ZMASTER_ROLE.First(p => p.RoleId == model.RoleId);
                // The entity is already tracked from the query above; Remove then marks it deleted
                // for SaveChanges.
                db.ZMASTER_ROLE.Attach(deleterole);
                db.ZMASTER_ROLE.Remove(deleterole);
                db.SaveChanges();
                result = deleterole;
                keterangan = "Delete Succesfully";
                message = true;
                
            }
            catch (DbEntityValidationException ex)
            {
                foreach (var eve in ex.EntityValidationErrors)
                {
                    foreach (var ve in eve.ValidationErrors)
                    {
                        keterangan = string.Format("{0}:{1}", eve.Entry.Entity.ToString(), ve.ErrorMessage);
                    }
                }
            }

            var json = Json(new { message, keterangan, response = result });
            return json;
        }

        /// <summary>
        /// Sets session timeout and layout values and returns the view, without the getRoleMenu
        /// page check used by the other pages.
        /// </summary>
        public ActionResult ExpiredAccount()
        {

            Session.Timeout = sessionTime;

            ViewBag.submenu = "Expired Account";
            ViewBag.menu = "User Management";
            ViewBag.menu_icon = "user_c.png";
            ViewBag.pathDir = pathDir;
            return View();
        }
        #endregion

        #region MenuRole

        /// <summary>
        /// Page for assigning menus to roles, guarded by the same getRoleMenu check as Role, using
        /// the page name "MenuRole".
        /// </summary>
        public ActionResult MenuRole()
        {

            Session.Timeout = sessionTime;

            ViewBag.submenu = "Menu Role";
            ViewBag.menu = "User Management";
            ViewBag.menu_icon = "user_c.png";
            ViewBag.pathDir = pathDir;

            string pageName = "MenuRole";
            object objectVal = Session["RoleId"];
            string currentRoleId = "";
            if (objectVal != null)
            {
                currentRoleId = objectVal.ToString();
            }
            else
            {
                currentRoleId = "nothing";
            }
            List<string> listMenu = getRoleMenu(currentRoleId);

            bool isPageExist = listMenu.Contains(pageName);
            if (isPageExist)
            {
                return View();
            }
            else
            {
                if (listMenu.Count > 1)
                {
                    string userId = User.Identity.GetUserId();
                    string onemenu = getOneMenuName(userId);
                    string[] menuarr = onemenu.Split('/');
                    return RedirectToAction(menuarr[1], menuarr[0]);
                }
                else
                {
                    return RedirectToAction("Login", "Account");
                }

            }

        }


        /// <summary>
        /// Lists every menu's ID and name, including top-level and soft-deleted menus, for the menu
        /// drop-down on the menu-role page.
        /// </summary>
        [HttpGet]
        public JsonResult ListMenuParent()
        {
            var queryData = db.ZMENU

                        .Select(k => new

                        {

                            Menu_ID = k.Menu_ID,

                            Menu_Name = k.Menu_Name

                        }).ToList();

            var queryDataList = queryData.AsEnumerable()
               .Select((k, ridx) => new
               {
                   Ids = (ridx + 1),
                   Menu_ID = k.Menu_ID,
                   Menu_Name = k.Menu_Name
               });


            return Json(queryDataList.ToList(), JsonRequestBehavior.AllowGet);
        }


        /// <summary>
        /// Grants a role access to one menu with View, Insert, Update and Delete flags.
        /// </summary>
        [HttpPost]
        public ActionResult Save_MenuRole(ZMENU_ROLE model)
        {
            ZMENU_ROLE response = new ZMENU_ROLE();
            bool message = false;
            string keterangan = "";
            keterangan = GetErrorsStr();
            if (keterangan != "")
            {
                var js = Json(new { message, keterangan, response });
                return js;
            }

            // Proxy creation is turned off so the new ZMENU_ROLE is a plain object when it is
            // serialized back as response.
            db.Configuration.ProxyCreationEnabled = false;

            try
            {
                // A role may hold each menu only once; the pair RoleId plus Menu_ID is checked
                // before inserting.
                var cek = db.ZMENU_ROLE.Where(a => a.RoleId == model.RoleId).Where(a => a.Menu_ID == model.Menu_ID).FirstOrDefault();
                if (cek != null)
                {
                    response = null;
                    keterangan = "Save Failed: Menu already Exist";
                    message = true;

                }
                else
                {
                    // A fresh entity is built from the six permission fields instead of adding the
                    // posted model, so no other posted value is saved.
                    var newroleaccess = new ZMENU_ROLE()
                    {
                        RoleId = model.RoleId,
                        Menu_ID = model.Menu_ID,
                        View = model.View,
                        Insert = model.Insert,
                        Update = model.Update,
                        Delete = model.Delete
                    };

                    db.ZMENU_ROLE.Add(newroleaccess);
                    db.SaveChanges();

                    response = newroleaccess;
                    keterangan = "Save Succesfully";
                    message = true;
                }



                var json = Json(new { message, keterangan, response });
                return json;

            }
            catch (Exception ex)
            {
                var json = Json(new { message = false, keterangan = ex.Message, response = response });
                return json;
            }
        }

        /// <summary>
        /// Removes a menu grant through a parameterized SQL DELETE run with Dapper, bypassing the
        /// EF context.
        /// </summary>
        public ActionResult Delete_MenuRole(ZMENU_ROLE model)
        {
            bool message = false;
            string keterangan = "";

            // The statement deletes every row that matches both RoleId and Menu_ID.
            string sql = "delete from ZMENU_ROLE where " +
                            " RoleId=@RoleId and " +
                            " Menu_ID=@Menu_ID " +
                            " " + System.Environment.NewLine;
            try
            {
                SqlConnection conn = new SqlConnection(con);
                conn.Open();
                // Query runs the DELETE and yields no rows, so the list is empty; success is
                // reported even when no row matched.
                List<dynamic> rows = conn.Query(sql, new { RoleId = model.RoleId, Menu_ID = model.Menu_ID }).ToList();
                conn.Close();

                keterangan = "Delete Succesfully";
                message = true;

                return Json(new { message, keterangan });
            }
            catch (Exception ex)
            {
                message = false;
                keterangan = "# Delete Failed, " + ex.Message;
                return Json(new { message, keterangan });
            }
        }


        #endregion

        #region UserRole
        /// <summary>
        /// Lists users with both their Id and UserId columns; the two are separate fields, and
        /// getUserID maps one to the other.
        /// </summary>
        [HttpGet]
        public JsonResult ListUser()
        {
            var queryData = db.AspNetUsers

                        .Select(k => new

                        {
                            Id = k.Id,
                            Email = k.Email,
                            UserName = k.UserName,

                            UserId = k.UserId,

                            Name = k.Name

                        }).ToList();

            var queryDataList = queryData.AsEnumerable()
               .Select((k, ridx) => new
               {
                   Ids = (ridx + 1),
                   Id = k.Id,
                   Email = k.Email,
                   UserName = k.UserName,

                   UserId = k.UserId,
                   Name = k.Name
               });

            return Json(queryDataList.ToList(), JsonRequestBehavior.AllowGet);
        }

        #region getid userid
        /// <summary>
        /// Maps the value from GetIdUser (an identity extension from Models.Extensions) to the Id
        /// of the AspNetUsers row whose UserId equals it; SingleOrDefault throws if several users
        /// share that UserId.
        /// </summary>
        public string getUserID()
        {
            string usid = User.Identity.GetIdUser();
            var userId = db.AspNetUsers.Where(k => k.UserId == usid).Select(k => k.Id).SingleOrDefault();
            return userId.ToString();
        }

        #endregion

        /// <summary>
        /// Page for assigning roles to users, guarded by getRoleMenu with the page name "UserRole";
        /// unlike the other pages it does not set ViewBag.pathDir.
        /// </summary>
        public ActionResult UserRole()
        {
            Session.Timeout = sessionTime;

            ViewBag.submenu = "User Role";
            ViewBag.menu = "User Management";
            ViewBag.menu_icon = "user_c.png";

            string pageName = "UserRole";
            object objectVal = Session["RoleId"];
            string currentRoleId = "";
            if (objectVal != null)
            {
                currentRoleId = objectVal.ToString();
            }
            else
            {
                currentRoleId = "nothing";
            }
            List<string> listMenu = getRoleMenu(currentRoleId);

            bool isPageExist = listMenu.Contains(pageName);
            if (isPageExist)
            {
                return View();
            }
            else
            {
                if (listMenu.Count > 1)
                {
                    string userId = User.Identity.GetUserId();
                    string onemenu = getOneMenuName(userId);
                    string[] menuarr = onemenu.Split('/');
                    return RedirectToAction(menuarr[1], menuarr[0]);
                }
                else
                {
                    return RedirectToAction("Login", "Account");
                }
                
            }

        }

        [HttpGet]
        public JsonResult ComboRoleFilter(string Id)
        {
            var query = "";
            return Json(query.ToList(), JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Assigns a role to a user; binding errors are returned before the database is touched.
        /// </summary>
        [HttpPost]
        public ActionResult Save_UserRole(ZUSER_ROLES model)
        {
            ZUSER_ROLES response = new ZUSER_ROLES();
            bool message = false;
            string keterangan = "";
            keterangan = GetErrorsStr();
            if (keterangan != "")
            {
                var js = Json(new { message, keterangan, response });
                return js;
            }

            db.Configuration.ProxyCreationEnabled = false;

            try
            {
                // The duplicate check uses only the user Id, so a user who already has any role
                // row cannot be given a second role here.
                var cek = db.ZUSER_ROLES.Where(a => a.Id == model.Id).FirstOrDefault();
                if (cek != null)
                {
                    response = null;
                    keterangan = "Save Failed, User role already exist";
                    message = false;

                }
                else
                {
                    // Only the user Id and RoleId are copied into a new entity; the posted model
                    // itself is not added.
                    var newuser = new ZUSER_ROLES
                    {
                        Id = model.Id,
                        RoleId = model.RoleId
                    };

                    db.ZUSER_ROLES.Add(newuser);
                    db.SaveChanges();

                    response = newuser;
                    keterangan = "Save Succesfully";
                    message = true;
                }



                var json = Json(new { message, keterangan, response });
                return json;
            }
            catch (Exception ex)
            {
                var json = Json(new { message = false, keterangan = ex.Message, response = response });
                return json;
            }
        }

        /// <summary>
        /// Removes one user-role row, matched on both RoleId and user Id.
        /// </summary>
        public ActionResult Delete_UserRole(ZUSER_ROLES model)
        {
            ZUSER_ROLES result = new ZUSER_ROLES();
            bool message = false;
            string keterangan = "";

            try
            {
                var delete = new ZUSER_ROLES();
                delete = db.ZUSER_ROLES.Where(p => p.RoleId == model.RoleId).Where(p => p.Id == model.Id).FirstOrDefault();
                if (delete != null)
                {
                    db.ZUSER_ROLES.Remove(delete);
                    db.SaveChanges();
                    result = delete;
                    keterangan = "Delete Succesfully";
                    message = true;
                }
                else
                {
                    result = delete;
                    keterangan = "Data not found";
                    message = false;

                }

            }
            catch (DbEntityValidationException ex)
            {
                foreach (var eve in ex.EntityValidationErrors)
                {
                    foreach (var ve in eve.ValidationErrors)
                    {
                        keterangan = string.Format("{0}:{1}", eve.Entry.Entity.ToString(), ve.ErrorMessage);
                    }
                }
            }

            var json = Json(new { message, keterangan, response = result });
            return json;
        }
        #endregion

        /// <summary>
        /// Releases the shared context when MVC disposes the controller at the end of the request.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                db.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
