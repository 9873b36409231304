/*
 * Plain data holders that carry employees, shifts, departments, punches and overtime or time-off
 * entries between the controller and its views. The page models at the top only bundle lists of
 * the entity models below them. Entity models expose public fields rather than properties. Some
 * have constructors that fill only the core fields, so the rest stay at their defaults until the
 * caller sets them.
 */
using System;
using System.Collections.Generic;

namespace ShopTimeTracking.Models
{
    public class PayrollModel
    {
        public List<EmployeeModel> employees;
    }
    public class JobTimeModel
    {
        public List<EmployeeModel> employees;
        public List<DepartmentModel> departments;
    }
    public class EditEmployeeModel
    {
        public List<EmployeeModel> employees;
        public List<ShiftModel> shifts;
    }
    public class EditShiftsViewModel
    {
        public List<ShiftModel> shifts;
    }
    public class PayrollAdminModel
    {
        public List<EmployeeModel> employees;
    }
    public class OvertimeViewModel
    {
        public List<EmployeeModel> employees;
        public List<OvertimeModel> overtimes;
    }
    public class EmployeeModel
    {
        public string employeeName;
        public int employeeID;
        public bool workleaderFlag;
        public bool adminFlag;
        public string emailAddress;
        /// <summary>
        /// Nullable because an employee may have no workleader. The tests expect the edit path to
        /// keep this value when a self-assignment is refused.
        /// </summary>
        public int? workleaderID;
        public string workleaderName;
        /// <summary>
        /// Null means no shift is assigned. The tests expect deleting a shift to set this back to
        /// null for its employees.
        /// </summary>
        public int? workPeriodID;
        /// <summary>
        /// Rows of strings for the employees in this person's team. The tests read the employee ID
        /// as string at [0] and the team member's work period ID at [2], for example "2" after an
        /// update.
        /// </summary>
        public List<List<string>> employeeShifts;
        public EmployeeModel(string employeeName, int employeeID, bool workleaderFlag)
        {
            this.employeeName = employeeName;
            this.employeeID = employeeID;
            this.workleaderFlag = workleaderFlag;
        }
        /// <summary>
        /// Chains to the three-argument constructor, so name, ID and workleader flag are set first,
        /// then the admin flag and email.
        /// </summary>
        public EmployeeModel(string employeeName, int employeeID, bool workleaderFlag, bool adminFlag, string emailAddress)
            : this(employeeName, employeeID, workleaderFlag)
        {
            this.adminFlag = adminFlag;
            this.emailAddress = emailAddress;
        }
    }
    public class ShiftModel
    {
        public int shiftID;
        public string shiftName;
        /// <summary>
        /// Day and time details of the shift. The tests expect this list to be replaced, not
        /// merged, when the shift is edited.
        /// </summary>
        public List<ShiftPeriodModel> shifts;
        /// <summary>
        /// Rows for employees on this shift: ID as string at [0], name at [1].
        /// </summary>
        public List<List<string>> employeeShifts;
        public ShiftModel(int shiftID, string shiftName)
        {
            this.shiftID = shiftID;
            this.shiftName = shiftName;
        }
    }
    public class ShiftPeriodModel
    {
        public int shiftPeriodID;
        /// <summary>
        /// Holds a weekday name such as "Monday", not a calendar date.
        /// </summary>
        public string startDate;
        public DateTime startTime;
        public DateTime endTime;
    }
    /// <summary>
    /// Also returned for time-off entries, where overtimeID is the entry's key and the start and
    /// end times already include their minute offsets.
    /// </summary>
    public class OvertimeModel
    {
        public int overtimeID;
        public int employeeID;
        public string employeeName;
        public int? workleaderID;
        public string workleaderName;
        public int timeOffType;
        public DateTime startTime;
        public DateTime endTime;
    }
    public class PunchModel
    {
        public int PunchID;
        /// <summary>
        /// Values used in the tests are "ShiftIn" and "ShiftOut".
        /// </summary>
        public string PunchType;
        public string Location;
        public DateTime PunchTime;
        public bool DeleteFlag;
    }
    public class DepartmentModel
    {
        public int departmentID;
        public string departmentNumber;
        public string departmentName;
        public int locationID;
        public string locationAbbreviation;
        public DepartmentModel(int departmentID, string departmentNumber, string departmentName, int locationID, string locationAbbreviation)
        {
            this.departmentID = departmentID;
            this.departmentNumber = departmentNumber;
            this.departmentName = departmentName;
            this.locationID = locationID;
            this.locationAbbreviation = locationAbbreviation;
        }
    }
}
