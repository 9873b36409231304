/*
 * Serves the shop time-tracking pages and AJAX endpoints, and each database call opens its own SQL
 * Server connection from the configured connection string to run a stored procedure. Page actions
 * fill view models from the shared lookups GetEmployees, GetDepartments, GetShifts, GetOvertime
 * and GetTimeOff. Most submit actions pass form values or client-built XML to a procedure and
 * return the first row's Message column as a plain string, or null when no row comes back. The
 * JSON actions read one record and then a second result set of linked employees. The controller
 * keeps no state between requests.
 */
using ShopTimeTracking.Models;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.UI;
using System.Xml;
using System.Data.SqlClient;
using System.Data;

namespace ShopTimeTracking.Controllers
{
    /// <summary>
    /// Declares no fields, so each action works only from its own parameters and the database.
    /// </summary>
    public class ShopTimeTrackingController : Controller
    {
        public ActionResult Index()
        {
            return View();
        }
        /// <summary>
        /// Payroll and PayrollOnly build the same employee model; View() picks the view by action
        /// name, so each renders its own view.
        /// </summary>
        public ActionResult Payroll()
        {
            var model = new PayrollModel();
            model.employees = GetEmployees();

            return View(model);
        }
        public ActionResult PayrollOnly()
        {
            var model = new PayrollModel();
            model.employees = GetEmployees();

            return View(model);
        }
        /// <summary>
        /// Records one punch through Create_ShiftTimeEntry. The webcam image arrives as base64 text
        /// and is decoded to bytes for the varbinary parameter. A null string throws
        /// ArgumentNullException and malformed base64 throws FormatException, both before the
        /// connection is opened.
        /// </summary>
        [HttpPost]
        public string PayrollSubmit(int employeeID, string location, string punch, string webcamImage)
        {
            using (SqlConnection connection = new SqlConnection(ConfigurationManager.ConnectionStrings["QUARAROConnection"].ConnectionString))
            {
                using (SqlCommand command = new SqlCommand("dbo.Create_ShiftTimeEntry", connection))
                {
                    command.CommandType = CommandType.StoredProcedure;
                    command.Parameters.AddWithValue("@EmployeeID", employeeID);
                    command.Parameters.AddWithValue("@Location", location);
                    command.Parameters.AddWithValue("@PunchType", punch);
                    command.Parameters.Add(new SqlParameter("@WebcamImage", SqlDbType.VarBinary)).Value = Convert.FromBase64String(webcamImage);
                    connection.Open();
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        // Only the first row is used: the loop returns on its first pass, so row
                        // one's Message is the reply, and null is returned when the procedure
                        // yields no row.
                        while (reader.Read())
                        {
                            return reader["Message"].ToString();
                        }
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Logs job time against an order number and department through Create_JobTimeEntry,
        /// returning the first row's Message or null when there are no rows.
        /// </summary>
        public string JobTimeSubmit(int employeeID, string location, int department, float jobTime, int jobNumber, string overTimeFlag)

        {
            using (SqlConnection connection = new SqlConnection(ConfigurationManager.ConnectionStrings["QUARAROConnection"].ConnectionString))
            {
                using (SqlCommand command = new SqlCommand("dbo.Create_JobTimeEntry", connection))
                {
                    command.CommandType = CommandType.StoredProcedure;
                    command.Parameters.AddWithValue("@EmployeeID", employeeID);
                    command.Parameters.AddWithValue("@Location", location);
                    command.Parameters.AddWithValue("@DepartmentID", department);
                    command.Parameters.AddWithValue("@TimeEntry", jobTime);
                    command.Parameters.AddWithValue("@OrderNumber", jobNumber);
                    // Only the exact lowercase text "true" sets the bit; "True", "1" or a null
                    // string all send false.
                    command.Parameters.AddWithValue("@OvertimeFlag", overTimeFlag == "true");
                    connection.Open();
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            return reader["Message"].ToString();
                        }
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// The job-time page needs both the employee list and the department list.
        /// </summary>
        public ActionResult JobTime()
        {
            var model = new JobTimeModel();
            model.employees = GetEmployees();
            model.departments = GetDepartments();
            return View(model);
        }
        /// <summary>
        /// Balances reuses PayrollModel and fills only its employee list.
        /// </summary>
        public ActionResult Balances()
        {
            var model = new PayrollModel();
            model.employees = GetEmployees();
            return View(model);
        }
        public ActionResult Admin()
        {
            return View();
        }
        public ActionResult Dashboard()
        {
            // Each report becomes a two-item list, with the name at index 0 and the URL at index
            // 1, and the view receives the list of these pairs.
            List<List<string>> reports = new List<List<string>>();
            using (SqlConnection connection = new SqlConnection(ConfigurationManager.ConnectionStrings["QUARAROConnection"].ConnectionString))
            {
                using (SqlCommand command = new SqlCommand("dbo.Select_DashboardReports", connection))
                {
                    command.CommandType = CommandType.StoredProcedure;
                    connection.Open();
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            reports.Add(new List<string>() { reader["ReportName"].ToString(), reader["ReportURL"].ToString() });
                        }
                    }
                    return View(reports);
                }
            }
        }
        /// <summary>
        /// The edit page gets every employee and every shift so both can be picked from lists.
        /// </summary>
        public ActionResult EditEmployee()
        {
            var model = new EditEmployeeModel();
            model.employees = GetEmployees();
            model.shifts = GetShifts();


            return View(model);
        }
        /// <summary>
        /// Loads one employee for the edit form. Read's result is not checked, so the first result
        /// set must hold a row or the column reads throw. The workleader and work-period fields are
        /// set only when their columns are not NULL. A second result set, when present, fills
        /// employeeShifts with [employee ID, name, work period ID] string triples.
        /// </summary>
        public JsonResult GetEmployeeInformation(int employeeId)
        {

            ShopTimeTracking.Models.EmployeeModel employee;
            using (SqlConnection connection = new SqlConnection(ConfigurationManager.ConnectionStrings["QUARAROConnection"].ConnectionString))
            {
                using (SqlCommand command = new SqlCommand("dbo.Select_EmployeeInformation", connection))
                {
                    command.CommandType = CommandType.StoredProcedure;
                    command.Parameters.AddWithValue("@EmployeeID", employeeId);
                    connection.Open();
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        reader.Read();
                        // WorkleaderFlag and AdminFlag are cast straight to bool, so a NULL in
                        // either column throws InvalidCastException.
                        employee = new EmployeeModel(reader["EmployeeName"].ToString(), (int)reader["EmployeeID"], (bool)reader["WorkleaderFlag"], (bool)reader["AdminFlag"], reader["EmailAddress"].ToString());
                        if (!reader.IsDBNull(reader.GetOrdinal("WorkleaderID")))
                        {
                            employee.workleaderID = (int)reader["WorkleaderID"];
                            employee.workleaderName = reader["WorkleaderName"].ToString();
                        }
                        if (!reader.IsDBNull(reader.GetOrdinal("WorkPeriodID")))
                        {
                            employee.workPeriodID = (int?)reader["WorkPeriodID"];
                        }
                        // The list is created even when there is no second result set, so the JSON
                        // carries an empty array instead of null.
                        employee.employeeShifts = new List<List<string>>();
                        if (reader.NextResult())
                        {
                            while (reader.Read())
                            {
                                employee.employeeShifts.Add(new List<string>() { reader["EmployeeID"].ToString(), reader["EmployeeName"].ToString(), reader["WorkPeriodID"].ToString() });
                            }
                        }
                    }
                }
            }
            return Json(employee, JsonRequestBehavior.AllowGet);
        }
        /// <summary>
        /// Saves the employee's flags, work period, workleader and email, then their work-period
        /// assignments. Update_EmployeeInformation returning no rows is the path that goes on: only
        /// then is Update_EmployeeWorkPeriod run with the caller's XML, and null is returned. If
        /// any row comes back, the method stops there and returns its Message, and the second
        /// update is skipped.
        /// </summary>
        [ValidateInput(false)]
        public string SubmitEditEmployee(int employeeId, int? shiftID, int? workleadID, String email, bool workleadFlag, bool sysAdminFlag, string employeeWorkPeriods)
        {
            using (SqlConnection connection = new SqlConnection(ConfigurationManager.ConnectionStrings["QUARAROConnection"].ConnectionString))
            {
                using (SqlCommand command = new SqlCommand("dbo.Update_EmployeeInformation", connection))
                {
                    command.CommandType = CommandType.StoredProcedure;
                    command.Parameters.AddWithValue("@EmployeeID", employeeId);
                    // The flags are added with an explicit Bit type, so they are not left to
                    // AddWithValue's type inference.
                    command.Parameters.Add("@WorkleaderFlag", System.Data.SqlDbType.Bit).Value = workleadFlag;
                    command.Parameters.Add("@AdminFlag", System.Data.SqlDbType.Bit).Value = sysAdminFlag;
                    command.Parameters.AddWithValue("@WorkPeriodID", shiftID);
                    command.Parameters.AddWithValue("@WorkleaderID", workleadID);
                    command.Parameters.AddWithValue("@EmailAddress", email);
                    connection.Open();
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (!reader.HasRows)
                        {
                            // The first reader is closed before command2 runs on the same
                            // connection, because a connection without multiple active result sets
                            // allows only one open reader at a time.
                            reader.Close();
                            using (SqlCommand command2 = new SqlCommand("dbo.Update_EmployeeWorkPeriod", connection))
                            {
                                command2.CommandType = CommandType.StoredProcedure;
                                command2.Parameters.Add("@EmployeeXML", System.Data.SqlDbType.Xml).Value = employeeWorkPeriods;

                                command2.ExecuteReader();
                            }
                            return null;
                        }
                        reader.Read();
                        return reader["Message"].ToString();
                    }
                }
            }
        }
        /// <summary>
        /// The shift editor starts from the list of shift IDs and names; each shift's details are
        /// fetched later by GetShiftInformation.
        /// </summary>
        public ActionResult EditShifts()
        {
            var model = new EditShiftsViewModel();
            model.shifts = GetShifts();
            return View(model);
        }
        /// <summary>
        /// The payroll editor gets only the employee list; punches for a chosen employee and day
        /// come from GetPunchInformation.
        /// </summary>
        public ActionResult EditPayroll()
        {
            var model = new PayrollAdminModel();
            model.employees = GetEmployees();
            return View(model);
        }
        /// <summary>
        /// Reads one shift by calling Upsert_WorkPeriod with its ID and no XML. The first result
        /// set's WorkPeriodDetail column holds one WorkPeriod element per shift period. These are
        /// wrapped in a root element so they parse as one document. The shift name comes from the
        /// first WorkPeriod element, and each element becomes a ShiftPeriodModel. The second result
        /// set lists the employees on the shift.
        /// </summary>
        public JsonResult GetShiftInformation(int shiftID)
        {
            using (SqlConnection connection = new SqlConnection(ConfigurationManager.ConnectionStrings["QUARAROConnection"].ConnectionString))
            {
                using (SqlCommand command = new SqlCommand("dbo.Upsert_WorkPeriod", connection))
                {
                    command.CommandType = CommandType.StoredProcedure;
                    command.Parameters.AddWithValue("@WorkPeriodID", shiftID);
                    command.Parameters.Add("@WorkPeriodXML", System.Data.SqlDbType.Xml).Value = null;
                    connection.Open();
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        // Read's result is not checked, so the procedure must return a first row
                        // for WorkPeriodDetail to be read.
                        reader.Read();

                        System.Xml.XmlDocument xmlDocument = new System.Xml.XmlDocument();
                        // Clearing the resolver stops LoadXml from fetching external DTDs or
                        // entities referenced in the returned text.
                        xmlDocument.XmlResolver = null;
                        // This is the result when WorkPeriodDetail is empty: the name stays
                        // "UNASSIGNED" and shift.shifts is not assigned in this method.
                        ShopTimeTracking.Models.ShiftModel shift = new ShopTimeTracking.Models.ShiftModel(shiftID, "UNASSIGNED");
                        if (reader["WorkPeriodDetail"].ToString() != "")
                        {
                            // If the detail is two WorkPeriod elements side by side, the wrapped
                            // text has one root with two children, and the loop below turns them
                            // into two periods. Without the wrapper, two top-level elements would
                            // make LoadXml throw.
                            xmlDocument.LoadXml("<WorkPeriodRoot>" + reader["WorkPeriodDetail"].ToString() + "</WorkPeriodRoot>");

                            shift = new ShopTimeTracking.Models.ShiftModel(shiftID, xmlDocument.ChildNodes[0]["WorkPeriod"]["WorkPeriodName"].InnerText);
                            shift.shifts = new List<ShopTimeTracking.Models.ShiftPeriodModel>();

                            for (int i = 0; i < xmlDocument.FirstChild.ChildNodes.Count; i++)
                            {
                                System.Xml.XmlNode node = xmlDocument.FirstChild.ChildNodes[i];
                                ShopTimeTracking.Models.ShiftPeriodModel newShift = new ShopTimeTracking.Models.ShiftPeriodModel();
                                newShift.shiftPeriodID = Int32.Parse(node["WorkPeriodDetailID"].InnerText);
                                newShift.startDate = node["ShiftStartDay"].InnerText;
                                // Start and end times are parsed onto one fixed calendar date, so
                                // only the time of day from the XML carries meaning. The day of
                                // the shift stays in startDate as plain text.
                                newShift.startTime = DateTime.Parse("2012/12/12 " + node["ShiftStartTime"].InnerText);
                                newShift.endTime = DateTime.Parse("2012/12/12 " + node["ShiftEndTime"].InnerText);
                                shift.shifts.Add(newShift);

                            }
                        }
                        // Unlike GetEmployeeInformation, each entry here is an [employee ID, name]
                        // pair.
                        shift.employeeShifts = new List<List<string>>();
                        if (reader.NextResult())
                        {
                            while (reader.Read())
                            {
                                shift.employeeShifts.Add(new List<string>() { reader["EmployeeID"].ToString(), reader["EmployeeName"].ToString() });
                            }
                        }
                        return Json(shift, JsonRequestBehavior.AllowGet);
                    }
                }
            }
        }
        /// <summary>
        /// Overtime and TimeOff share OvertimeViewModel; only the list loaded into overtimes
        /// differs.
        /// </summary>
        public ActionResult Overtime()
        {
            var model = new OvertimeViewModel();
            model.employees = GetEmployees();
            model.overtimes = GetOvertime();
            return View(model);
        }
        public ActionResult TimeOff()
        {
            var model = new OvertimeViewModel();
            model.employees = GetEmployees();
            model.overtimes = GetTimeOff();
            return View(model);
        }
        /// <summary>
        /// Passes client-built XML to Upsert_Overtime unchanged. ValidateInput(false) lets markup
        /// through request validation so the XML reaches the action. Returns null when no row comes
        /// back, otherwise the first row's Message.
        /// </summary>
        [ValidateInput(false)]
        public string OvertimeSubmit(string xmlString)
        {
            using (SqlConnection connection = new SqlConnection(ConfigurationManager.ConnectionStrings["QUARAROConnection"].ConnectionString))
            {
                using (SqlCommand command = new SqlCommand("dbo.Upsert_Overtime", connection))
                {
                    command.CommandType = CommandType.StoredProcedure;

                    command.Parameters.Add("@OvertimeXML", System.Data.SqlDbType.Xml).Value = xmlString;
                    connection.Open();
                    using (SqlDataReader reader = command.ExecuteReader())
                    {

                        if (!reader.HasRows)
                        {
                            return null;
                        }
                        reader.Read();
                        return reader["Message"].ToString();

                    }
                }
            }
        }
        public string TimeOffSubmit(int? overtimeID, int employeeId, int workleaderID, DateTime overtimeStartDate, DateTime overtimeEndDate, int startMinutes, int endMinutes, bool deleteFlag, int timeOffType)
        {
            // The time of day is sent separately as minutes and added to each date. For example, a
            // midnight start date with startMinutes 450 becomes 07:30 that day, and endMinutes
            // 1440 rolls the end to midnight of the next day.
            overtimeStartDate = overtimeStartDate.AddMinutes(startMinutes);
            overtimeEndDate = overtimeEndDate.AddMinutes(endMinutes);
            using (SqlConnection connection = new SqlConnection(ConfigurationManager.ConnectionStrings["QUARAROConnection"].ConnectionString))
            {
                using (SqlCommand command = new SqlCommand("dbo.Upsert_TimeOff", connection))
                {
                    command.CommandType = CommandType.StoredProcedure;
                    command.Parameters.AddWithValue("@TimeOffID", overtimeID);
                    command.Parameters.AddWithValue("@EmployeeID", employeeId);
                    command.Parameters.AddWithValue("@WorkleaderID", workleaderID);
                    command.Parameters.AddWithValue("@TimeOffStartTime", overtimeStartDate);
                    command.Parameters.AddWithValue("@TimeOffEndTime", overtimeEndDate);
                    command.Parameters.AddWithValue("@TimeOffTypeID", timeOffType);
                    command.Parameters.Add("@DeleteFlag", System.Data.SqlDbType.Bit).Value = deleteFlag;
                    connection.Open();
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (!reader.HasRows)
                        {
                            return null;
                        }
                        reader.Read();
                        return reader["Message"].ToString();
                    }
                }
            }
        }
        /// <summary>
        /// Saves a shift and then reassigns employees to it, using two procedures on one
        /// connection. Upsert_WorkPeriod must return a row whose Message column is the work period
        /// ID as an int. That ID is written into one Employee element for each ID in
        /// employeeIDList. employeeIDSpecificList is appended as ready-made XML, and the whole
        /// batch goes to Update_EmployeeWorkPeriod, whose first Message is returned.
        /// </summary>
        [ValidateInput(false)]
        public string EditShiftsSubmit(int? shiftID, string shiftXML, bool deleteFlag, string employeeIDList, string employeeIDSpecificList)
        {
            using (SqlConnection connection = new SqlConnection(ConfigurationManager.ConnectionStrings["QUARAROConnection"].ConnectionString))
            {
                using (SqlCommand command = new SqlCommand("dbo.Upsert_WorkPeriod", connection))
                {
                    command.CommandType = CommandType.StoredProcedure;

                    command.Parameters.Add("@WorkPeriodID", SqlDbType.Int).Value = shiftID;
                    command.Parameters.Add("@DeleteFlag", SqlDbType.Bit).Value = deleteFlag;
                    command.Parameters.Add("@WorkPeriodXML", System.Data.SqlDbType.Xml).Value = shiftXML;

                    connection.Open();
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (!reader.HasRows)
                        {
                            return null;
                        }
                        reader.Read();
                        // For example, employeeIDList "4,7" with Message 12 yields an Employee
                        // element with EmployeeID 4 and WorkPeriodID 12, then the same for 7. A
                        // null or empty list splits into one empty string, giving a single
                        // Employee element with an empty EmployeeID.
                        var empArray = (employeeIDList ?? "").Split(',');
                        var empStringBuilder = "<EmployeeWorkPeriodUpdate>";
                        for (var i = 0; i < empArray.Count(); i++) {
                            empStringBuilder = empStringBuilder +
                                "<Employee><EmployeeID>" + empArray[i] +
                                "</EmployeeID><WorkPeriodID>" + (int)reader["Message"] +
                                "</WorkPeriodID></Employee>";
                        }
                        // This text is inserted as-is inside the root element, so it must already
                        // be well-formed XML or SQL Server rejects the Xml parameter.
                        empStringBuilder = empStringBuilder + employeeIDSpecificList;
                        empStringBuilder = empStringBuilder + "</EmployeeWorkPeriodUpdate>";

                        using (SqlCommand command2 = new SqlCommand("dbo.Update_EmployeeWorkPeriod", connection))
                        {
                            command2.CommandType = CommandType.StoredProcedure;
                            command2.Parameters.Add("@EmployeeXML", System.Data.SqlDbType.Xml).Value = empStringBuilder;
                            using (SqlDataReader reader2 = command2.ExecuteReader())
                            {
                                if (!reader2.HasRows)
                                {
                                    return null;
                                }
                                reader2.Read();
                                return reader2["Message"].ToString();
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Sends the payroll editor's punch-time XML to Upsert_ShiftTime and returns the first
        /// row's Message, or null when no row comes back.
        /// </summary>
        [ValidateInput(false)]
        public string EditPayrollSubmit(string payRollXML)
        {
            using (SqlConnection connection = new SqlConnection(ConfigurationManager.ConnectionStrings["QUARAROConnection"].ConnectionString))
            {
                using (SqlCommand command = new SqlCommand("dbo.Upsert_ShiftTime", connection))
                {
                    command.CommandType = CommandType.StoredProcedure;
                    command.Parameters.Add("@PunchTimeXML", System.Data.SqlDbType.Xml).Value = payRollXML;
                    connection.Open();
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        if (!reader.HasRows)
                        {
                            return null;
                        }
                        reader.Read();
                        return reader["Message"].ToString();
                        
                    }
                }
            }
        }

        /// <summary>
        /// Runs Validate_OrderNumber with the order number and location text. Returns true only
        /// when the first column of the first row is the int 1, and false when no row comes back.
        /// </summary>
        public Boolean CheckJobNumber(int jobNumber, string locations, int employeeId)
        {
            using (SqlConnection connection = new SqlConnection(ConfigurationManager.ConnectionStrings["QUARAROConnection"].ConnectionString))
            {
                using (SqlCommand command = new SqlCommand("dbo.Validate_OrderNumber", connection))
                {
                    command.CommandType = CommandType.StoredProcedure;
                    command.Parameters.AddWithValue("@OrderNumber", jobNumber);
                    command.Parameters.AddWithValue("@Location", locations);

                    connection.Open();
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // A bit column would read as bool and a bigint as long, and either
                            // would make this int cast throw.
                            return (int)reader[0] == 1;
                        }
                    }
                }
            }

            return false;
        }
        public List<EmployeeModel> GetEmployees()
        {
            List<EmployeeModel> employees = new List<EmployeeModel>();
            using (SqlConnection connection = new SqlConnection(ConfigurationManager.ConnectionStrings["QUARAROConnection"].ConnectionString))
            {
                using (SqlCommand command = new SqlCommand("dbo.Select_EmployeeInformation", connection))
                {
                    command.CommandType = CommandType.StoredProcedure;
                    connection.Open();
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            employees.Add(new EmployeeModel(reader["EmployeeName"].ToString(), (int)reader["EmployeeID"], (bool)reader["WorkleaderFlag"]));
                        }
                    }
                }
            }
            return employees;
        }
        /// <summary>
        /// Returns the shift and job punches for one employee on one date as JSON. PunchTime is
        /// converted to text and parsed back, so it goes through the server's current culture both
        /// ways. Each punch starts with DeleteFlag false.
        /// </summary>
        public JsonResult GetPunchInformation(int employeeID, DateTime punchDate)
        {
            List<PunchModel> punches = new List<PunchModel>();

            using (SqlConnection connection = new SqlConnection(ConfigurationManager.ConnectionStrings["QUARAROConnection"].ConnectionString))
            {
                using (SqlCommand command = new SqlCommand("dbo.Select_ShiftAndJobTime", connection))
                {
                    command.CommandType = CommandType.StoredProcedure;
                    command.Parameters.AddWithValue("@EmployeeID", employeeID);
                    command.Parameters.AddWithValue("@PunchDate", punchDate);
                    connection.Open();
                    using (SqlDataReader reader = command.ExecuteReader())
                    {

                        while (reader.Read())
                        {
                            punches.Add(new ShopTimeTracking.Models.PunchModel()
                            {
                                PunchID = (int)reader["PunchID"],
                                PunchType = reader["PunchType"].ToString(),
                                Location = reader["Location"].ToString(),
                                PunchTime = DateTime.Parse(reader["PunchTime"].ToString()),
                                DeleteFlag = false
                            });
                        }
                    }
                }
            }
            return Json(punches, JsonRequestBehavior.AllowGet);
        }
        /// <summary>
        /// Each row becomes a DepartmentModel with the department ID, its number as text, name,
        /// location ID and location abbreviation.
        /// </summary>
        public List<DepartmentModel> GetDepartments()
        {
            List<DepartmentModel> departments = new List<DepartmentModel>();
            using (SqlConnection connection = new SqlConnection(ConfigurationManager.ConnectionStrings["QUARAROConnection"].ConnectionString))
            {
                using (SqlCommand command = new SqlCommand("dbo.Select_DepartmentInformation", connection))
                {
                    command.CommandType = CommandType.StoredProcedure;
                    connection.Open();
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            departments.Add(new DepartmentModel((int)reader["DepartmentID"], reader["DepartmentNumber"].ToString(), reader["DepartmentName"].ToString(), (int)reader["LocationID"], reader["LocationAbbreviation"].ToString()));
                        }
                    }
                }
            }
            return departments;
        }
        /// <summary>
        /// Only ID and name are loaded here; periods and assigned employees are fetched per shift
        /// by GetShiftInformation.
        /// </summary>
        public List<ShiftModel> GetShifts()
        {
            List<ShiftModel> shifts = new List<ShiftModel>();
            using (SqlConnection connection = new SqlConnection(ConfigurationManager.ConnectionStrings["QUARAROConnection"].ConnectionString))
            {
                using (SqlCommand command = new SqlCommand("dbo.Select_WorkPeriodInformation", connection))
                {
                    command.CommandType = CommandType.StoredProcedure;
                    connection.Open();
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            shifts.Add(new ShiftModel((int)reader["WorkPeriodID"], reader["WorkPeriodName"].ToString()));
                        }
                    }
                }
            }
            return shifts;
        }
        /// <summary>
        /// Start and end times go through ToString and DateTime.Parse, as the punch times do. The
        /// workleader ID and name are set only when WorkleaderID is not NULL; otherwise they keep
        /// the model's defaults.
        /// </summary>
        public List<OvertimeModel> GetOvertime()
        {
            List<OvertimeModel> overtimes = new List<OvertimeModel>();
            using (SqlConnection connection = new SqlConnection(ConfigurationManager.ConnectionStrings["QUARAROConnection"].ConnectionString))
            {
                using (SqlCommand command = new SqlCommand("dbo.Select_OvertimeInformation", connection))
                {
                    command.CommandType = CommandType.StoredProcedure;
                    connection.Open();
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            var overtimeModel = new OvertimeModel()
                            {
                                overtimeID = (int)reader["OvertimeID"],
                                employeeID = (int)reader["EmployeeID"],
                                employeeName = reader["EmployeeName"].ToString(),
                                startTime = DateTime.Parse(reader["OvertimeStartTime"].ToString()),
                                endTime = DateTime.Parse(reader["OvertimeEndTime"].ToString())
                            };
                            if (!reader.IsDBNull(reader.GetOrdinal("WorkleaderID")))
                            {
                                overtimeModel.workleaderID = (int)reader["WorkleaderID"];
                                overtimeModel.workleaderName = reader["WorkleaderName"].ToString();
                            }
                            overtimes.Add(overtimeModel);
                        }
                    }
                }
            }
            return overtimes;
        }
        /// <summary>
        /// Works like GetOvertime but reads Select_TimeOffInformation. It maps TimeOffID into
        /// overtimeID and also reads the time-off type, so both record kinds share OvertimeModel.
        /// </summary>
        public List<OvertimeModel> GetTimeOff()
        {
            List<OvertimeModel> overtimes = new List<OvertimeModel>();
            using (SqlConnection connection = new SqlConnection(ConfigurationManager.ConnectionStrings["QUARAROConnection"].ConnectionString))
            {
                using (SqlCommand command = new SqlCommand("dbo.Select_TimeOffInformation", connection))
                {
                    command.CommandType = CommandType.StoredProcedure;
                    connection.Open();
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            var overtimeModel = new OvertimeModel()
                            {
                                overtimeID = (int)reader["TimeOffID"],
                                employeeID = (int)reader["EmployeeID"],
                                employeeName = reader["EmployeeName"].ToString(),
                                timeOffType = (int)reader["TimeOffTypeID"],
                                startTime = DateTime.Parse(reader["TimeOffStartTime"].ToString()),
                                endTime = DateTime.Parse(reader["TimeOffEndTime"].ToString())
                            };
                            if (!reader.IsDBNull(reader.GetOrdinal("WorkleaderID")))
                            {
                                overtimeModel.workleaderID = (int)reader["WorkleaderID"];
                                overtimeModel.workleaderName = reader["WorkleaderName"].ToString();
                            }
                            overtimes.Add(overtimeModel);
                        }
                    }
                }
            }
            return overtimes;
        }
        /// <summary>
        /// Checks an employee's PIN through Validate_PasswordPIN and returns the first row's
        /// ResultBit, or 0 when no row comes back. ResultBit must arrive as an int, because a SQL
        /// bit reads as bool and the cast would throw.
        /// </summary>
        public int AdminPass(int employeeId, int employeePIN)
        {
            using (SqlConnection connection = new SqlConnection(ConfigurationManager.ConnectionStrings["QUARAROConnection"].ConnectionString))
            {
                using (SqlCommand command = new SqlCommand("dbo.Validate_PasswordPIN", connection))
                {
                    command.CommandType = CommandType.StoredProcedure;
                    command.Parameters.AddWithValue("@EmployeeID", employeeId);
                    command.Parameters.AddWithValue("@PasswordPIN", employeePIN);
                    connection.Open();
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            return (int)reader["ResultBit"];
                        }
                    }
                }
            }
            return 0;
        }

    }
}
