using System;
using System.IO;
using System.Linq;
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
            foreach (var page in new[] { "Index" })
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
    }
}
