using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Web.Mvc;
using ShopTimeTracking.Controllers;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ShopTimeTracking.Tests
{
    public class ShopTimeTrackingTests
    {
        private readonly ShopTimeTrackingController controller = new ShopTimeTrackingController();

        [Fact]
        public void EachPageHasItsView()
        {
            var root = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../..");
            foreach (var page in new[] { "Index", "Payroll", "PayrollOnly", "JobTime", "Balances", "Admin", "Dashboard" })
                Assert.True(File.Exists(Path.Combine(root, "Views/ShopTimeTracking", page + ".cshtml")), page);
        }

        [Fact]
        public void ListsComeFromTheDatabase()
        {
            var employees = controller.GetEmployees();
            Assert.Equal(5, employees.Count);
            Assert.True(employees.Single(e => e.employeeID == 1002).workleaderFlag);
            Assert.False(employees.Single(e => e.employeeID == 1003).workleaderFlag);
            Assert.Equal("SHP", controller.GetDepartments().Single(d => d.departmentNumber == "200").locationAbbreviation);
            Assert.Contains(controller.GetShifts(), s => s.shiftName == "Night Shift");
        }
    

        [Fact]
        public void PunchIsRecordedAndARepeatedPunchTypeRefused()
        {
            var image = Convert.ToBase64String(new byte[] { 1, 2, 3 });
            Assert.Contains("no Begin Shift", controller.PayrollSubmit(1005, "SHP", "ShiftOut", image));
            Assert.StartsWith("Begin Shift recorded for Eve Shipper", controller.PayrollSubmit(1005, "SHP", "ShiftIn", image));
            Assert.Contains("already Begin Shift", controller.PayrollSubmit(1005, "SHP", "ShiftIn", image));
            Assert.StartsWith("End Shift recorded", controller.PayrollSubmit(1005, "SHP", "ShiftOut", image));
        }

        [Fact]
        public void JobTimeIsBookedToAJobNumberKnownAtItsLocation()
        {
            Assert.True(controller.CheckJobNumber(6001, "SHP", 1005));
            Assert.False(controller.CheckJobNumber(6001, "FAB", 1005));
            Assert.Equal("2.5 hours booked to job 6001 at SHP as overtime.", controller.JobTimeSubmit(1005, "SHP", 3, 2.5f, 6001, "true"));
        }
    

        [Fact]
        public void AdminPinIsAcceptedOnlyForAnAdminsOwnPin()
        {
            Assert.Equal(1, controller.AdminPass(1001, 4321));
            Assert.Equal(0, controller.AdminPass(1001, 1111));
            Assert.Equal(0, controller.AdminPass(1002, 1111));
        }

        [Fact]
        public void DashboardListsTheReports()
        {
            var reports = (List<List<string>>)((ViewResult)controller.Dashboard()).Model;
            Assert.Contains(reports, report => report[0] == "Hours by job" && report[1].EndsWith("/HoursByJob"));
        }
    }
}
