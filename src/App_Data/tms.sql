-- Schema and seed of the web app's own SQL Server database (ZMENU, roles, users), loaded by the
-- SQL Server stand-in at start. Column types follow the models; bit columns hold 0/1; text compares
-- without regard to case, as under SQL Server's default collation.
CREATE TABLE ZMENU (Menu_ID NVARCHAR(50) COLLATE NOCASE PRIMARY KEY, Parent NVARCHAR(50) COLLATE NOCASE, Menu_Name NVARCHAR(100) COLLATE NOCASE, Description NVARCHAR(200) COLLATE NOCASE,
  Url NVARCHAR(200) COLLATE NOCASE, Status BIT, Sorting INT, Flag NVARCHAR(10) COLLATE NOCASE, Url_Icon NVARCHAR(200) COLLATE NOCASE, Created_date DATETIME,
  Created_user NVARCHAR(50) COLLATE NOCASE, Modify_date DATETIME, Modify_user NVARCHAR(50) COLLATE NOCASE, Delete_date DATETIME, Delete_user NVARCHAR(50) COLLATE NOCASE,
  Delete_flag BIT, is_handheld BIT, is_web BIT);
CREATE TABLE ZMASTER_ROLE (RoleId NVARCHAR(50) COLLATE NOCASE PRIMARY KEY, Role_Description NVARCHAR(100) COLLATE NOCASE, [group] NVARCHAR(50) COLLATE NOCASE);
CREATE TABLE ZMENU_ROLE (RoleId NVARCHAR(50) COLLATE NOCASE NOT NULL, Menu_ID NVARCHAR(50) COLLATE NOCASE NOT NULL, [View] BIT, [Insert] BIT, [Update] BIT,
  [Delete] BIT, [Submit] BIT, Created_date DATETIME, Created_user NVARCHAR(50) COLLATE NOCASE, Delete_date DATETIME, Delete_user NVARCHAR(50) COLLATE NOCASE,
  Modify_date DATETIME, Modify_user NVARCHAR(50) COLLATE NOCASE,
  -- EF6 maps ZMASTER_ROLE.ZMENU_ROLE and ZMENU.ZMENU_ROLE to these association columns.
  ZMASTER_ROLE_RoleId NVARCHAR(50) COLLATE NOCASE, ZMENU_Menu_ID NVARCHAR(50) COLLATE NOCASE, PRIMARY KEY (RoleId, Menu_ID));
CREATE TABLE ZUSER_ROLES (Id NVARCHAR(128) COLLATE NOCASE PRIMARY KEY, RoleId NVARCHAR(50) COLLATE NOCASE);
CREATE TABLE OLD_PASSWORD (UserId NVARCHAR(128) COLLATE NOCASE PRIMARY KEY, old_password NVARCHAR(200) COLLATE NOCASE, count INT NOT NULL DEFAULT 0);
CREATE TABLE AspNetUsers (Id NVARCHAR(128) COLLATE NOCASE PRIMARY KEY, UserId NVARCHAR(50) COLLATE NOCASE, Email NVARCHAR(256) COLLATE NOCASE, EmailConfirmed BIT NOT NULL DEFAULT 0,
  PasswordHash NVARCHAR(400) COLLATE NOCASE, SecurityStamp NVARCHAR(400) COLLATE NOCASE, PhoneNumber NVARCHAR(50) COLLATE NOCASE, PhoneNumberConfirmed BIT NOT NULL DEFAULT 0,
  TwoFactorEnabled BIT NOT NULL DEFAULT 0, LockoutEndDateUtc DATETIME, LockoutEnabled BIT NOT NULL DEFAULT 0,
  AccessFailedCount INT NOT NULL DEFAULT 0, UserName NVARCHAR(256) COLLATE NOCASE NOT NULL, Name NVARCHAR(100) COLLATE NOCASE, JobPosition NVARCHAR(100) COLLATE NOCASE,
  Phone NVARCHAR(50) COLLATE NOCASE, CreateDate DATETIME);
CREATE TABLE AspNetRoles (Id NVARCHAR(128) COLLATE NOCASE PRIMARY KEY, Name NVARCHAR(256) COLLATE NOCASE);
CREATE TABLE AspNetUserClaims (Id INT PRIMARY KEY, UserId NVARCHAR(128) COLLATE NOCASE, ClaimType NVARCHAR(400) COLLATE NOCASE, ClaimValue NVARCHAR(400) COLLATE NOCASE);
CREATE TABLE AspNetUserLogins (LoginProvider NVARCHAR(128) COLLATE NOCASE, ProviderKey NVARCHAR(128) COLLATE NOCASE, UserId NVARCHAR(128) COLLATE NOCASE,
  PRIMARY KEY (LoginProvider, ProviderKey, UserId));

INSERT INTO ZMASTER_ROLE VALUES ('1', 'Administrator', 'Admin');
INSERT INTO ZMASTER_ROLE VALUES ('2', 'Store Operator', 'Store');
INSERT INTO AspNetUsers (Id, UserId, Email, EmailConfirmed, PasswordHash, SecurityStamp, UserName, Name, JobPosition, Phone, CreateDate) VALUES ('7d0b8f3e-5a41-4c52-9a3e-1f6d2c8b0a11', 'ADM001', 'admin@tms.local', 1, 'AKGyw9Tl9gcYKTpLXG1+j5APlmhtziFVPXdm7o48+ol/A2HdV2owUwgqha9BPhrbdA==', 'adm-stamp', 'admin', 'Administrator', 'System Administrator', '0811000001', '2024-01-02 08:00:00.000');
INSERT INTO AspNetUsers (Id, UserId, Email, EmailConfirmed, PasswordHash, SecurityStamp, UserName, Name, JobPosition, Phone, CreateDate) VALUES ('c3a9e2d4-8b17-4f6e-b5d0-2e7a9c1f4b22', 'OPR001', 'operator@tms.local', 1, 'AA8eLTxLWml4h5altMPS4fD61m2Ly6y4k75fcW80LuClFcq8r6fDx/O+uPWTYM+cbw==', 'opr-stamp', 'operator', 'Store Operator', 'Operator', '0811000002', '2024-01-03 08:00:00.000');
INSERT INTO ZUSER_ROLES VALUES ('7d0b8f3e-5a41-4c52-9a3e-1f6d2c8b0a11', '1');
INSERT INTO ZUSER_ROLES VALUES ('c3a9e2d4-8b17-4f6e-b5d0-2e7a9c1f4b22', '2');
INSERT INTO ZMENU (Menu_ID, Parent, Menu_Name, Url, Sorting) VALUES
  ('1', NULL, 'User Management', NULL, 1),
  ('101', '1', 'Role', 'Admin/Role', 1),
  ('102', '1', 'MenuRole', 'Admin/MenuRole', 2),
  ('103', '1', 'UserRole', 'Admin/UserRole', 3),
  ('104', '1', 'Menu', 'Admin/Menu', 4),
  ('2', NULL, 'Master', NULL, 2),
  ('201', '2', 'Location', 'Master/Location', 1),
  ('202', '2', 'Tire', 'Master/Tire', 2),
  ('203', '2', 'TireBrand', 'Master/TireBrand', 3),
  ('204', '2', 'VehicleBrand', 'Master/VehicleBrand', 4),
  ('205', '2', 'Supplier', 'Master/Supplier', 5),
  ('206', '2', 'Vehicle', 'Master/Vehicle', 6),
  ('207', '2', 'Fleet', 'Master/Fleet', 7),
  ('208', '2', 'Axle', 'Master/Axle', 8),
  ('209', '2', 'Reason', 'Master/Reason', 9),
  ('210', '2', 'AreaDamage', 'Master/AreaDamage', 10),
  ('211', '2', 'FleetOdometer', 'Master/FleetOdometer', 11),
  ('212', '2', 'Employees', 'Master/Employees', 12),
  ('213', '2', 'EmployeesTeam', 'Master/EmployeesTeam', 13),
  ('214', '2', 'Teams', 'Master/Teams', 14),
  ('215', '2', 'Schedule', 'Master/Schedule', 15),
  ('216', '2', 'ScheduleEmployee', 'Master/ScheduleEmployee', 16),
  ('217', '2', 'TeamSchedule', 'Master/TeamSchedule', 17),
  ('218', '2', 'TyreType', 'Master/TyreType', 18),
  ('219', '2', 'TyreStatus', 'Master/TyreStatus', 19),
  ('220', '2', 'Position', 'Master/Position', 20),
  ('221', '2', 'Department', 'Master/Department', 21),
  ('222', '2', 'Group', 'Master/Group', 22),
  ('223', '2', 'GroupEmployee', 'Master/GroupEmployee', 23),
  ('224', '2', 'UserEmployee', 'Master/UserEmployee', 24),
  ('225', '2', 'SysSetting', 'Master/SysSetting', 25),
  ('3', NULL, 'Process', NULL, 3),
  ('301', '3', 'InboundAtStore', 'Process/InboundAtStore', 1),
  ('302', '3', 'ConsignmentWarehouse', 'Process/ConsignmentWarehouse', 2),
  ('303', '3', 'TyreStockLocation', 'Process/TyreStockLocation', 3),
  ('304', '3', 'Register', 'Process/Register', 4),
  ('305', '3', 'RegisterInStore', 'Process/RegisterInStore', 5),
  ('306', '3', 'VehicleRegister', 'Process/VehicleRegister', 6),
  ('307', '3', 'VehicleRegisterStore', 'Process/VehicleRegisterStore', 7),
  ('308', '3', 'Inbound', 'Process/Inbound', 8),
  ('309', '3', 'InboundInCheckPoint', 'Process/InboundInCheckPoint', 9),
  ('310', '3', 'Outbound', 'Process/Outbound', 10),
  ('311', '3', 'OutboundInCheckPoint', 'Process/OutboundInCheckPoint', 11),
  ('312', '3', 'OutboundInStore', 'Process/OutboundInStore', 12),
  ('313', '3', 'OutboundAtConsignment', 'Process/OutboundAtConsignment', 13),
  ('314', '3', 'TyreForUnit', 'Process/TyreForUnit', 14),
  ('315', '3', 'TyreLose', 'Process/TyreLose', 15),
  ('316', '3', 'TyreLoseInCheckpoint', 'Process/TyreLoseInCheckpoint', 16),
  ('317', '3', 'TyreFound', 'Process/TyreFound', 17),
  ('318', '3', 'TyreFoundInCheckpoint', 'Process/TyreFoundInCheckpoint', 18),
  ('319', '3', 'ServiceAndMaintenance', 'Process/ServiceAndMaintenance', 19),
  ('320', '3', 'ServiceAndMaintenanceInCheckpoint', 'Process/ServiceAndMaintenanceInCheckpoint', 20),
  ('321', '3', 'TireScrap', 'Process/TireScrap', 21),
  ('322', '3', 'TireDispose', 'Process/TireDispose', 22),
  ('323', '3', 'UserLog', 'Process/UserLog', 23),
  ('324', '3', 'NCI', 'Process/NCI', 24),
  ('4', NULL, 'Report', NULL, 4),
  ('401', '4', 'Overview', 'Report/Overview', 1),
  ('402', '4', 'RepTire', 'Report/RepTire', 2),
  ('403', '4', 'RepRegister', 'Report/RepRegister', 3),
  ('404', '4', 'RepChangeTyre', 'Report/RepChangeTyre', 4),
  ('405', '4', 'RepScrap', 'Report/RepScrap', 5),
  ('406', '4', 'RepDisposal', 'Report/RepDisposal', 6),
  ('407', '4', 'RepRegisterVehicle', 'Report/RepRegisterVehicle', 7),
  ('408', '4', 'RepOutbound', 'Report/RepOutbound', 8),
  ('409', '4', 'RepInbound', 'Report/RepInbound', 9),
  ('410', '4', 'RepChangeVehicle', 'Report/RepChangeVehicle', 10),
  ('411', '4', 'RepServiceMaintenance', 'Report/RepServiceMaintenance', 11),
  ('412', '4', 'RepMaintenanceSchedule', 'Report/RepMaintenanceSchedule', 12),
  ('413', '4', 'RepTopInspectionTread', 'Report/RepTopInspectionTread', 13),
  ('414', '4', 'RepTyreLose', 'Report/RepTyreLose', 14),
  ('415', '4', 'RepTyreFound', 'Report/RepTyreFound', 15),
  ('416', '4', 'RepTyrePerformance', 'Report/RepTyrePerformance', 16),
  ('417', '4', 'RepTyreList', 'Report/RepTyreList', 17),
  ('418', '4', 'RepTeamSchedule', 'Report/RepTeamSchedule', 18),
  ('419', '4', 'Tracking', 'Report/Tracking', 19),
  ('420', '4', 'TireActivity', 'Report/TireActivity', 20);
UPDATE ZMENU SET Url = NULL WHERE Parent IS NULL;
UPDATE ZMENU SET Description = Menu_Name, Status = 1, Flag = '1', is_web = 1, is_handheld = 0, Delete_flag = 0, Created_date = '2024-01-01 00:00:00.000', Created_user = 'seed';
INSERT INTO ZMENU_ROLE (RoleId, Menu_ID, [View], [Insert], [Update], [Delete], [Submit], Created_date, Created_user)
  SELECT '1', Menu_ID, 1, 1, 1, 1, 1, '2024-01-01 00:00:00.000', 'seed' FROM ZMENU;
-- The operator's role grants only two store pages.
INSERT INTO ZMENU_ROLE (RoleId, Menu_ID, [View], [Insert], [Update], [Delete], [Submit], Created_date, Created_user)
  SELECT '2', Menu_ID, 1, 1, 1, 0, 0, '2024-01-01 00:00:00.000', 'seed' FROM ZMENU WHERE Menu_Name IN ('InboundAtStore', 'TyreStockLocation');
