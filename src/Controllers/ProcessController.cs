using Microsoft.AspNet.Identity;
using RFID_TMS.Models;
using RFID_TMS.Models.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Configuration;
using System.Web.Mvc;
using Dapper;


namespace RFID_TMS.Controllers
{    
    [Authorize]
    public partial class ProcessController : Controller
    {
        public ActionResult ConsignmentWarehouse()
        {
             // The timeout is set again on every request to this page, so it applies from here for
             // the rest of the session.
             Session.Timeout = sessionTime;
             //contain nav variable
             ViewBag.menu = "Warehouse";
             ViewBag.submenu= "Inbound";
             ViewBag.baseUrl = baseUrl;
             ViewBag.pathDir = pathDir;
             ViewBag.menu_icon = "warehouse_w.png";
             ViewBag.User_Id = User.Identity.GetIdUser();
             /*check user role for current menu*/
             String actionName = "ConsignmentWarehouse";
             Object o = Session["RoleId"];
             String role_id = "";
             if(o!= null){
                role_id = o.ToString();
             }else{
                 // Without RoleId in session the role check still runs, using this placeholder in
                 // place of a real role id.
                 role_id = "nothing";    
             }
            // Access depends on the exact, case-sensitive action name being in this role's menu
            // list.
            List<String> ls = getRoleMenu(role_id);
            bool hasActionMenu = ls.Contains(actionName);
            if (hasActionMenu)
            {
                return View(); // if allow action menu;
            }
            else
            {
                // Redirecting elsewhere needs more than one allowed menu. A user with exactly one
                // allowed menu, or none, who lacks this page goes to login instead.
                if(ls.Count>1){//this is first menu its mean he/she has more menu to start, so redirect that one who is first menu against this user
                   // The first menu is looked up by user id, not by the role id read from session
                   // above.
                   String s = getOneMenuName(User.Identity.GetUserId());
                   String[] MControllerName = s.Split('/');
                    // The menu string reads as "Controller/Action", so for
                    // "Process/InboundAtStore" part [0] is the controller and part [1] the action.
                    // A string with no '/' has no part [1] and makes this index throw.
                    return RedirectToAction(MControllerName[1],MControllerName[0]);
                }else{
                    return RedirectToAction("Login", "Account");
                }
            }     
        }

        public ActionResult InboundAtStore()
        {
             Session.Timeout = sessionTime;
             //contain nav variable
             ViewBag.menu = "Store";
             ViewBag.submenu= "Inbound";
             ViewBag.baseUrl = baseUrl;
             ViewBag.pathDir = pathDir;
             ViewBag.menu_icon = "warehouse_w.png";
             ViewBag.User_Id = User.Identity.GetIdUser();
             /*check user role for current menu*/
             String actionName = "InboundAtStore";
             Object o = Session["RoleId"];
             String role_id = "";
             if(o!= null){
                role_id = o.ToString();
             }else{
                 role_id = "nothing";    
             }
            List<String> ls = getRoleMenu(role_id);
            bool hasActionMenu = ls.Contains(actionName);
            if (hasActionMenu)
            {
                return View(); // if allow action menu;
            }
            else
            {
                // Same redirect rule as the warehouse page: more than one allowed menu sends the
                // user to the first one, otherwise to login.
                if(ls.Count>1){//this is first menu its mean he/she has more menu to start, so redirect that one who is first menu against this user
                   String s = getOneMenuName(User.Identity.GetUserId());
                   String[] MControllerName = s.Split('/');
                    return RedirectToAction(MControllerName[1],MControllerName[0]);
                }else{
                    return RedirectToAction("Login", "Account");
                }
            }     
        }

          //Location 
          public ActionResult TyreStockLocation()
          {
               Session.Timeout = sessionTime;
             //contain nav variable
             ViewBag.menu = "Utility";
             ViewBag.submenu= "Tyre For Location";
             ViewBag.baseUrl = baseUrl;
             ViewBag.pathDir = pathDir;
             ViewBag.menu_icon = "utility.png";
             ViewBag.User_Id = User.Identity.GetIdUser();
             /*check user role for current menu*/
             String actionName = "TyreStockLocation";
             Object o = Session["RoleId"];
             String role_id = "";
             if(o!= null){
                role_id = o.ToString();
             }else{
                 role_id = "nothing";    
             }
            List<String> ls = getRoleMenu(role_id);
            bool hasActionMenu = ls.Contains(actionName);
            if (hasActionMenu)
            {
                return View(); // if allow action menu;
            }
            else
            {
                // Same redirect rule as the warehouse page: more than one allowed menu sends the
                // user to the first one, otherwise to login.
                if(ls.Count>1){//this is first menu its mean he/she has more menu to start, so redirect that one who is first menu against this user
                   String s = getOneMenuName(User.Identity.GetUserId());
                   String[] MControllerName = s.Split('/');
                    return RedirectToAction(MControllerName[1],MControllerName[0]);
                }else{
                    return RedirectToAction("Login", "Account");
                }
            }     
          }

    }
}
