/*
 * xUnit tests that drive the controller's public methods directly and check their returned
 * messages, lists and unwrapped Data objects. The tests assert exact counts, such as five
 * employees, a single overtime entry, or an empty list after a delete. They therefore depend on
 * the seeded data and on what earlier calls wrote. Parallel execution is turned off so tests that
 * add and delete entries cannot interleave. Several tests follow a create, read back, change, then
 * delete sequence, and later steps use IDs read from earlier ones.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Web.Mvc;
using ShopTimeTracking.Controllers;
using ShopTimeTracking.Models;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ShopTimeTracking.Tests
{
    public class ShopTimeTrackingTests
    {
        /// <summary>
        /// xUnit builds a new class instance for each test, so every test gets its own controller
        /// object.
        /// </summary>
        private readonly ShopTimeTrackingController controller = new ShopTimeTrackingController();

        [Fact]
        public void EachPageHasItsView()
        {
            // Climbs four levels from the test binaries' folder to reach the folder expected to
            // hold Views/ShopTimeTracking.
            var root = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../..");
            foreach (var page in new[] { "Index", "Payroll", "PayrollOnly", "JobTime", "Balances", "Admin", "Dashboard", "EditEmployee", "EditShifts", "EditPayroll", "Overtime", "TimeOff" })
                Assert.True(File.Exists(Path.Combine(root, "Views/ShopTimeTracking", page + ".cshtml")), page);
        }

        [Fact]
        public void ListsComeFromTheDatabase()
        {
            var employees = controller.GetEmployees();
            // Seed data: five employees, with 1002 a workleader and 1003 not, and department 200
            // at location SHP.
            Assert.Equal(5, employees.Count);
            Assert.True(employees.Single(e => e.employeeID == 1002).workleaderFlag);
            Assert.False(employees.Single(e => e.employeeID == 1003).workleaderFlag);
            Assert.Equal("SHP", controller.GetDepartments().Single(d => d.departmentNumber == "200").locationAbbreviation);
            Assert.Contains(controller.GetShifts(), s => s.shiftName == "Night Shift");
        }

        [Fact]
        public void PunchIsRecordedAndARepeatedPunchTypeRefused()
        {
            // Three bytes are enough here, since only the returned messages are checked.
            var image = Convert.ToBase64String(new byte[] { 1, 2, 3 });
            // Order matters: an end before any begin is refused, a second begin is refused, and an
            // end after a begin is accepted.
            Assert.Contains("no Begin Shift", controller.PayrollSubmit(1005, "SHP", "ShiftOut", image));
            Assert.StartsWith("Begin Shift recorded for Eve Shipper", controller.PayrollSubmit(1005, "SHP", "ShiftIn", image));
            Assert.Contains("already Begin Shift", controller.PayrollSubmit(1005, "SHP", "ShiftIn", image));
            Assert.StartsWith("End Shift recorded", controller.PayrollSubmit(1005, "SHP", "ShiftOut", image));
        }

        [Fact]
        public void JobTimeIsBookedToAJobNumberKnownAtItsLocation()
        {
            Assert.True(controller.CheckJobNumber(6001, "SHP", 1005));
            // The same job number is rejected at a location where it is not known.
            Assert.False(controller.CheckJobNumber(6001, "FAB", 1005));
            // The "true" string marks the booking as overtime, which shows in the message.
            Assert.Equal("2.5 hours booked to job 6001 at SHP as overtime.", controller.JobTimeSubmit(1005, "SHP", 3, 2.5f, 6001, "true"));
        }

        [Fact]
        public void AdminPinIsAcceptedOnlyForAnAdminsOwnPin()
        {
            // Returns 1 only when the PIN matches an admin's own PIN, otherwise 0. A non-admin is
            // refused even with a PIN that is another employee's.
            Assert.Equal(1, controller.AdminPass(1001, 4321));
            Assert.Equal(0, controller.AdminPass(1001, 1111));
            Assert.Equal(0, controller.AdminPass(1002, 1111));
        }

        [Fact]
        public void DashboardListsTheReports()
        {
            var reports = (List<List<string>>)((ViewResult)controller.Dashboard()).Model;
            // Each report row holds its title at [0] and a URL ending in its action name at [1].
            Assert.Contains(reports, report => report[0] == "Hours by job" && report[1].EndsWith("/HoursByJob"));
        }

        /// <summary>
        /// Unwraps the Data object of the result and casts it, so tests can read the employee's
        /// fields.
        /// </summary>
        private EmployeeModel Employee(int employeeId)
        {
            return (EmployeeModel)controller.GetEmployeeInformation(employeeId).Data;
        }

        [Fact]
        public void EmployeeIsEditedWithTheShiftsOfTheTeam()
        {
            var bob = Employee(1002);
            Assert.Equal("Alice Admin", bob.workleaderName);
            // 1002 leads 1003 and 1004, listed by ID at [0] of each row.
            Assert.Equal(new[] { "1003", "1004" }, bob.employeeShifts.Select(member => member[0]));
            // A null return means success. The XML moves team member 1003 to work period 2 in the
            // same call.
            Assert.Null(controller.SubmitEditEmployee(1002, 2, 1001, "bob@shop.example", true, true,
                "<EmployeeWorkPeriodUpdate><Employee><EmployeeID>1003</EmployeeID><WorkPeriodID>2</WorkPeriodID></Employee></EmployeeWorkPeriodUpdate>"));
            bob = Employee(1002);
            Assert.Equal(2, bob.workPeriodID);
            Assert.Equal("bob@shop.example", bob.emailAddress);
            Assert.Equal("2", bob.employeeShifts[0][2]);
            // A refused edit returns a message, and the check below confirms the workleader stays
            // 1001.
            Assert.Equal("An employee cannot be their own workleader.", controller.SubmitEditEmployee(1002, 1, 1002, null, true, false, null));
            Assert.Equal(1001, Employee(1002).workleaderID);
        }

        [Fact]
        public void ShiftIsCreatedUpdatedAndDeleted()
        {
            var day = (ShiftModel)controller.GetShiftInformation(1).Data;
            Assert.Equal("Day Shift", day.shiftName);
            Assert.Equal(new[] { "Monday", "Tuesday" }, day.shifts.Select(detail => detail.startDate));
            Assert.Equal(15, day.shifts[0].endTime.Hour);
            Assert.Contains(day.employeeShifts, employee => employee[1] == "Alice Admin");

            // An empty WorkPeriodDetailID makes each fragment a new detail. Concatenated fragments
            // give several days for one shift.
            Func<string, string, string> period = (name, dayName) => "<WorkPeriod><WorkPeriodName>" + name + "</WorkPeriodName><WorkPeriodDetailID></WorkPeriodDetailID><ShiftStartDay>"
                + dayName + "</ShiftStartDay><ShiftStartTime>12:00</ShiftStartTime><ShiftEndTime>20:30</ShiftEndTime></WorkPeriod>";
            // A null shift ID creates a shift. Its ID is not returned, so the next line finds it
            // by name.
            Assert.Equal("Shifts saved.", controller.EditShiftsSubmit(null, period("Late", "Friday") + period("Late", "Saturday"), false, null, null));
            var late = controller.GetShifts().Single(shift => shift.shiftName == "Late").shiftID;
            Assert.Equal(2, ((ShiftModel)controller.GetShiftInformation(late).Data).shifts.Count);

            // The update replaces the name and the whole detail list. Afterwards both 1005, from
            // the string argument, and 1001, from the XML, are listed on the shift.
            controller.EditShiftsSubmit(late, period("Evening", "Sunday"), false, "1005",
                "<Employee><EmployeeID>1001</EmployeeID><WorkPeriodID>" + late + "</WorkPeriodID></Employee>");
            var evening = (ShiftModel)controller.GetShiftInformation(late).Data;
            Assert.Equal("Evening", evening.shiftName);
            Assert.Equal("Sunday", evening.shifts.Single().startDate);
            Assert.Equal(new[] { "1001", "1005" }, evening.employeeShifts.Select(employee => employee[0]));

            // The true flag deletes the shift, returns null, and clears the workPeriodID of
            // employees who were on it.
            Assert.Null(controller.EditShiftsSubmit(late, "", true, "", ""));
            Assert.DoesNotContain(controller.GetShifts(), shift => shift.shiftID == late);
            Assert.Null(Employee(1001).workPeriodID);
        }

        [Fact]
        public void PunchesOfADayAreChangedAddedAndDeleted()
        {
            // A null id gives an empty PunchID, which adds a new punch. All punches fall on the
            // same day.
            Func<int?, string, bool, string> punch = (id, time, deleteFlag) => "<Punch><PunchID>" + id + "</PunchID><EmployeeID>1004</EmployeeID><PunchType>ShiftIn</PunchType>"
                + "<Location>UM</Location><PunchTime>2026-01-05T" + time + "</PunchTime><DeleteFlag>" + deleteFlag.ToString().ToLower() + "</DeleteFlag></Punch>";
            Assert.Equal("Punches saved.", controller.EditPayrollSubmit(punch(null, "07:00", false) + punch(null, "15:00", false)));
            // The lookup lists the day's punches, and the test expects them in time order, with
            // 07:00 first.
            var punches = (List<PunchModel>)controller.GetPunchInformation(1004, new DateTime(2026, 1, 5)).Data;
            // One call changes a punch, deletes one through DeleteFlag, and adds one, leaving
            // 07:30 and 16:00.
            controller.EditPayrollSubmit(punch(punches[0].PunchID, "07:30", false) + punch(punches[1].PunchID, "15:00", true) + punch(null, "16:00", false));
            punches = (List<PunchModel>)controller.GetPunchInformation(1004, new DateTime(2026, 1, 5)).Data;
            Assert.Equal(new[] { "07:30", "16:00" }, punches.Select(p => p.PunchTime.ToString("HH:mm")));
        }

        [Fact]
        public void OvertimeIsAddedChangedAndDeletedAndAnEndBeforeItsStartRefused()
        {
            // Start is fixed at 16:00, so only the end time varies.
            Func<int?, string, bool, string> overtime = (overtimeID, end, deleteFlag) => "<Overtime><OvertimeID>" + overtimeID + "</OvertimeID><EmployeeID>1003</EmployeeID><WorkleaderID>1002"
                + "</WorkleaderID><OvertimeStartTime>2026-01-05T16:00</OvertimeStartTime><OvertimeEndTime>2026-01-05T" + end + "</OvertimeEndTime><DeleteFlag>"
                + deleteFlag.ToString().ToLower() + "</DeleteFlag></Overtime>";
            Assert.Equal("Overtime saved.", controller.OvertimeSubmit(overtime(null, "18:00", false)));
            // Single relies on no other overtime entries existing.
            var id = controller.GetOvertime().Single().overtimeID;
            controller.OvertimeSubmit(overtime(id, "19:00", false));
            // An end of 15:00 before the 16:00 start is refused, and the stored end stays at
            // 19:00.
            Assert.StartsWith("Not saved", controller.OvertimeSubmit(overtime(id, "15:00", false)));
            Assert.Equal(19, controller.GetOvertime().Single().endTime.Hour);
            controller.OvertimeSubmit(overtime(id, "19:00", true));
            Assert.Empty(controller.GetOvertime());
        }

        [Fact]
        public void TimeOffIsAddedChangedAndDeletedWithItsMinutesAddedToTheDates()
        {
            var day = new DateTime(2026, 2, 2);
            // Minute offsets are added to the dates: 480 becomes 08:00 and 1020 becomes 17:00 on
            // the same day.
            Assert.Equal("Time off saved.", controller.TimeOffSubmit(null, 1003, 1002, day, day, 480, 1020, false, 2));
            var timeOff = controller.GetTimeOff().Single();
            Assert.Equal(new[] { day.AddHours(8), day.AddHours(17) }, new[] { timeOff.startTime, timeOff.endTime });
            // An end date one day later with 720 minutes gives 12:00 on the next day.
            controller.TimeOffSubmit(timeOff.overtimeID, 1003, 1002, day, day.AddDays(1), 480, 720, false, 1);
            // 420 minutes (07:00) ends before the 480 (08:00) start, so the change is refused and
            // the previous end remains.
            Assert.StartsWith("Not saved", controller.TimeOffSubmit(timeOff.overtimeID, 1003, 1002, day, day, 480, 420, false, 1));
            Assert.Equal(day.AddDays(1).AddHours(12), controller.GetTimeOff().Single().endTime);
            // Deleting needs only the ID and the true flag. The minutes passed are zero.
            controller.TimeOffSubmit(timeOff.overtimeID, 1003, 1002, day, day, 0, 0, true, 1);
            Assert.Empty(controller.GetTimeOff());
        }
    }
}
