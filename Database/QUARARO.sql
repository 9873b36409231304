-- ShopTimeTracking database for MariaDB: tables, sample rows and the stored procedures that the controller calls.
DROP DATABASE IF EXISTS QUARARO;
CREATE DATABASE QUARARO;
CREATE USER IF NOT EXISTS 'shoptime'@'localhost' IDENTIFIED BY 'shoptime';
GRANT ALL ON QUARARO.* TO 'shoptime'@'localhost';
USE QUARARO;

CREATE TABLE Location (LocationID INT AUTO_INCREMENT PRIMARY KEY, LocationAbbreviation VARCHAR(10) NOT NULL);
CREATE TABLE Department (DepartmentID INT AUTO_INCREMENT PRIMARY KEY, DepartmentNumber VARCHAR(10) NOT NULL,
  DepartmentName VARCHAR(50) NOT NULL, LocationID INT NOT NULL REFERENCES Location (LocationID));
CREATE TABLE WorkPeriod (WorkPeriodID INT AUTO_INCREMENT PRIMARY KEY, WorkPeriodName VARCHAR(50) NOT NULL);
CREATE TABLE WorkPeriodDetail (WorkPeriodDetailID INT AUTO_INCREMENT PRIMARY KEY, WorkPeriodID INT NOT NULL,
  ShiftStartDay VARCHAR(10) NOT NULL, ShiftStartTime TIME NOT NULL, ShiftEndTime TIME NOT NULL);
CREATE TABLE Employee (EmployeeID INT PRIMARY KEY, EmployeeName VARCHAR(50) NOT NULL,
  WorkleaderFlag BOOLEAN NOT NULL DEFAULT FALSE, AdminFlag BOOLEAN NOT NULL DEFAULT FALSE, EmailAddress VARCHAR(100),
  WorkleaderID INT, WorkPeriodID INT, PasswordPIN INT);
CREATE TABLE ShiftPunch (PunchID INT AUTO_INCREMENT PRIMARY KEY, EmployeeID INT NOT NULL, PunchTime DATETIME NOT NULL,
  Location VARCHAR(10) NOT NULL, PunchType VARCHAR(10) NOT NULL, WebcamImage MEDIUMBLOB);
CREATE TABLE JobTime (JobTimeID INT AUTO_INCREMENT PRIMARY KEY, EmployeeID INT NOT NULL, Location VARCHAR(10) NOT NULL,
  DepartmentID INT NOT NULL, TimeEntry FLOAT NOT NULL, OrderNumber INT NOT NULL, OvertimeFlag BOOLEAN NOT NULL,
  EntryTime DATETIME NOT NULL);
CREATE TABLE OrderNumber (OrderNumber INT NOT NULL, Location VARCHAR(10) NOT NULL, PRIMARY KEY (OrderNumber, Location));
CREATE TABLE Overtime (OvertimeID INT AUTO_INCREMENT PRIMARY KEY, EmployeeID INT NOT NULL, WorkleaderID INT,
  OvertimeStartTime DATETIME NOT NULL, OvertimeEndTime DATETIME NOT NULL);
CREATE TABLE TimeOff (TimeOffID INT AUTO_INCREMENT PRIMARY KEY, EmployeeID INT NOT NULL, WorkleaderID INT,
  TimeOffTypeID INT NOT NULL, TimeOffStartTime DATETIME NOT NULL, TimeOffEndTime DATETIME NOT NULL);
CREATE TABLE DashboardReport (ReportName VARCHAR(100) NOT NULL, ReportURL VARCHAR(300) NOT NULL);

INSERT INTO Location (LocationAbbreviation) VALUES ('FAB'), ('SHP'), ('UM');
INSERT INTO Department (DepartmentNumber, DepartmentName, LocationID) VALUES
  ('100', 'Welding', 1), ('110', 'Assembly', 1), ('200', 'Shipping', 2), ('300', 'Maintenance', 3);
INSERT INTO WorkPeriod (WorkPeriodName) VALUES ('Day Shift'), ('Night Shift');
INSERT INTO WorkPeriodDetail (WorkPeriodID, ShiftStartDay, ShiftStartTime, ShiftEndTime) VALUES
  (1, 'Monday', '07:00', '15:30'), (1, 'Tuesday', '07:00', '15:30'), (2, 'Monday', '22:00', '06:30');
INSERT INTO Employee (EmployeeID, EmployeeName, WorkleaderFlag, AdminFlag, EmailAddress, WorkleaderID, WorkPeriodID, PasswordPIN) VALUES
  (1001, 'Alice Admin', TRUE, TRUE, 'alice@example.com', NULL, 1, 4321),
  (1002, 'Bob Leader', TRUE, FALSE, 'bob@example.com', 1001, 1, 1111),
  (1003, 'Carl Welder', FALSE, FALSE, NULL, 1002, 1, NULL),
  (1004, 'Dana Fitter', FALSE, FALSE, NULL, 1002, 2, NULL),
  (1005, 'Eve Shipper', FALSE, FALSE, NULL, NULL, NULL, NULL);
INSERT INTO OrderNumber (OrderNumber, Location) VALUES (5001, 'FAB'), (5002, 'FAB'), (6001, 'SHP'), (7001, 'UM');
INSERT INTO DashboardReport (ReportName, ReportURL) VALUES
  ('Hours by job', 'http://reports.example.com/HoursByJob'), ('Punch exceptions', 'http://reports.example.com/PunchExceptions');

DELIMITER //
CREATE PROCEDURE Select_EmployeeInformation(EmployeeID INT)
BEGIN
  IF EmployeeID IS NULL THEN
    SELECT e.EmployeeName, e.EmployeeID, e.WorkleaderFlag FROM Employee e ORDER BY e.EmployeeName;
  ELSE
    SELECT e.EmployeeName, e.EmployeeID, e.WorkleaderFlag, e.AdminFlag, e.EmailAddress, e.WorkleaderID, w.EmployeeName AS WorkleaderName,
      e.WorkPeriodID FROM Employee e LEFT JOIN Employee w ON w.EmployeeID = e.WorkleaderID WHERE e.EmployeeID = EmployeeID;
    SELECT e.EmployeeID, e.EmployeeName, e.WorkPeriodID FROM Employee e WHERE e.WorkleaderID = EmployeeID ORDER BY e.EmployeeName;
  END IF;
END //
CREATE PROCEDURE Select_DepartmentInformation()
  SELECT d.DepartmentID, d.DepartmentNumber, d.DepartmentName, d.LocationID, l.LocationAbbreviation
  FROM Department d JOIN Location l ON l.LocationID = d.LocationID ORDER BY d.DepartmentNumber //
CREATE PROCEDURE Select_WorkPeriodInformation()
  SELECT WorkPeriodID, WorkPeriodName FROM WorkPeriod ORDER BY WorkPeriodName //
CREATE PROCEDURE Create_ShiftTimeEntry(EmployeeID INT, Location VARCHAR(10), PunchType VARCHAR(10), WebcamImage MEDIUMBLOB)
BEGIN
  DECLARE LastPunch VARCHAR(10) DEFAULT (SELECT p.PunchType FROM ShiftPunch p WHERE p.EmployeeID = EmployeeID
    ORDER BY p.PunchTime DESC, p.PunchID DESC LIMIT 1);
  DECLARE Name VARCHAR(50) DEFAULT (SELECT e.EmployeeName FROM Employee e WHERE e.EmployeeID = EmployeeID);
  DECLARE Label VARCHAR(20) DEFAULT IF(PunchType = 'ShiftIn', 'Begin Shift', 'End Shift');
  IF PunchType = COALESCE(LastPunch, 'ShiftOut') THEN
    SELECT CONCAT(Label, ' not recorded for ', Name,
      IF(LastPunch IS NULL, ': there is no Begin Shift before it.', CONCAT(': the last punch is already ', Label, '.'))) AS Message;
  ELSE
    INSERT INTO ShiftPunch (EmployeeID, PunchTime, Location, PunchType, WebcamImage) VALUES (EmployeeID, NOW(), Location, PunchType, WebcamImage);
    SELECT CONCAT(Label, ' recorded for ', Name, ' at ', Location, ' on ', DATE_FORMAT(NOW(), '%Y-%m-%d %H:%i'), '.') AS Message;
  END IF;
END //
CREATE PROCEDURE Create_JobTimeEntry(EmployeeID INT, Location VARCHAR(10), DepartmentID INT, TimeEntry FLOAT, OrderNumber INT, OvertimeFlag BOOLEAN)
BEGIN
  INSERT INTO JobTime (EmployeeID, Location, DepartmentID, TimeEntry, OrderNumber, OvertimeFlag, EntryTime)
    VALUES (EmployeeID, Location, DepartmentID, TimeEntry, OrderNumber, OvertimeFlag, NOW());
  SELECT CONCAT(TimeEntry, ' hours booked to job ', OrderNumber, ' at ', Location, IF(OvertimeFlag, ' as overtime.', '.')) AS Message;
END //
CREATE PROCEDURE Validate_OrderNumber(OrderNumber INT, Location VARCHAR(10))
BEGIN
  DECLARE Known INT DEFAULT EXISTS (SELECT 1 FROM OrderNumber o WHERE o.OrderNumber = OrderNumber AND o.Location = Location);
  SELECT Known;
END //
CREATE PROCEDURE Validate_PasswordPIN(EmployeeID INT, PasswordPIN INT)
BEGIN
  DECLARE ResultBit INT DEFAULT EXISTS (SELECT 1 FROM Employee e WHERE e.EmployeeID = EmployeeID AND e.AdminFlag AND e.PasswordPIN = PasswordPIN);
  SELECT ResultBit;
END //
CREATE PROCEDURE Select_DashboardReports()
  SELECT ReportName, ReportURL FROM DashboardReport //
CREATE PROCEDURE Update_EmployeeInformation(EmployeeID INT, WorkleaderFlag BOOLEAN, AdminFlag BOOLEAN, WorkPeriodID INT,
  WorkleaderID INT, EmailAddress VARCHAR(100))
BEGIN
  IF WorkleaderID = EmployeeID THEN
    SELECT 'An employee cannot be their own workleader.' AS Message;
  ELSE
    UPDATE Employee e SET e.WorkleaderFlag = WorkleaderFlag, e.AdminFlag = AdminFlag, e.WorkPeriodID = WorkPeriodID,
      e.WorkleaderID = WorkleaderID, e.EmailAddress = EmailAddress WHERE e.EmployeeID = EmployeeID;
  END IF;
END //
CREATE PROCEDURE Update_EmployeeWorkPeriod(EmployeeXML TEXT)
BEGIN
  DECLARE i INT DEFAULT 1;
  WHILE i <= ExtractValue(EmployeeXML, 'count(/EmployeeWorkPeriodUpdate/Employee)') DO
    UPDATE Employee e SET e.WorkPeriodID = NULLIF(ExtractValue(EmployeeXML, '/EmployeeWorkPeriodUpdate/Employee[$i]/WorkPeriodID'), '')
      WHERE e.EmployeeID = NULLIF(ExtractValue(EmployeeXML, '/EmployeeWorkPeriodUpdate/Employee[$i]/EmployeeID'), '');
    SET i = i + 1;
  END WHILE;
  SELECT 'Shifts saved.' AS Message;
END //
CREATE PROCEDURE Upsert_WorkPeriod(WorkPeriodID INT, DeleteFlag BOOLEAN, WorkPeriodXML TEXT)
BEGIN
  DECLARE i INT DEFAULT 1;
  DECLARE ID INT DEFAULT WorkPeriodID;
  IF DeleteFlag THEN
    DELETE FROM WorkPeriodDetail WHERE WorkPeriodDetail.WorkPeriodID = ID;
    DELETE FROM WorkPeriod WHERE WorkPeriod.WorkPeriodID = ID;
    UPDATE Employee e SET e.WorkPeriodID = NULL WHERE e.WorkPeriodID = ID;
  ELSEIF WorkPeriodXML IS NULL THEN
    SELECT COALESCE(GROUP_CONCAT('<WorkPeriod><WorkPeriodName>', w.WorkPeriodName, '</WorkPeriodName><WorkPeriodDetailID>',
      d.WorkPeriodDetailID, '</WorkPeriodDetailID><ShiftStartDay>', d.ShiftStartDay, '</ShiftStartDay><ShiftStartTime>',
      TIME_FORMAT(d.ShiftStartTime, '%H:%i'), '</ShiftStartTime><ShiftEndTime>', TIME_FORMAT(d.ShiftEndTime, '%H:%i'),
      '</ShiftEndTime></WorkPeriod>' ORDER BY d.WorkPeriodDetailID SEPARATOR ''), '') AS WorkPeriodDetail
      FROM WorkPeriod w JOIN WorkPeriodDetail d ON d.WorkPeriodID = w.WorkPeriodID WHERE w.WorkPeriodID = ID;
    SELECT e.EmployeeID, e.EmployeeName FROM Employee e WHERE e.WorkPeriodID = ID ORDER BY e.EmployeeName;
  ELSE
    IF ID IS NULL THEN
      INSERT INTO WorkPeriod (WorkPeriodName) VALUES (ExtractValue(WorkPeriodXML, '/WorkPeriod[1]/WorkPeriodName'));
      SET ID = LAST_INSERT_ID();
    ELSE
      UPDATE WorkPeriod w SET w.WorkPeriodName = ExtractValue(WorkPeriodXML, '/WorkPeriod[1]/WorkPeriodName') WHERE w.WorkPeriodID = ID;
      DELETE FROM WorkPeriodDetail WHERE WorkPeriodDetail.WorkPeriodID = ID;
    END IF;
    WHILE i <= ExtractValue(WorkPeriodXML, 'count(/WorkPeriod)') DO
      INSERT INTO WorkPeriodDetail (WorkPeriodID, ShiftStartDay, ShiftStartTime, ShiftEndTime) VALUES (ID,
        ExtractValue(WorkPeriodXML, '/WorkPeriod[$i]/ShiftStartDay'), ExtractValue(WorkPeriodXML, '/WorkPeriod[$i]/ShiftStartTime'),
        ExtractValue(WorkPeriodXML, '/WorkPeriod[$i]/ShiftEndTime'));
      SET i = i + 1;
    END WHILE;
    SELECT ID AS Message;
  END IF;
END //
CREATE PROCEDURE Select_ShiftAndJobTime(EmployeeID INT, PunchDate DATETIME)
  SELECT p.PunchID, p.PunchType, p.Location, p.PunchTime FROM ShiftPunch p
  WHERE p.EmployeeID = EmployeeID AND DATE(p.PunchTime) = DATE(PunchDate) ORDER BY p.PunchTime //
CREATE PROCEDURE Upsert_ShiftTime(PunchTimeXML TEXT)
BEGIN
  DECLARE i INT DEFAULT 1;
  DECLARE ID INT;
  WHILE i <= ExtractValue(PunchTimeXML, 'count(/Punch)') DO
    SET ID = NULLIF(ExtractValue(PunchTimeXML, '/Punch[$i]/PunchID'), '');
    IF ExtractValue(PunchTimeXML, '/Punch[$i]/DeleteFlag') = 'true' THEN
      DELETE FROM ShiftPunch WHERE PunchID = ID;
    ELSEIF ID IS NULL THEN
      INSERT INTO ShiftPunch (EmployeeID, PunchType, Location, PunchTime) VALUES (ExtractValue(PunchTimeXML, '/Punch[$i]/EmployeeID'),
        ExtractValue(PunchTimeXML, '/Punch[$i]/PunchType'), ExtractValue(PunchTimeXML, '/Punch[$i]/Location'),
        ExtractValue(PunchTimeXML, '/Punch[$i]/PunchTime'));
    ELSE
      UPDATE ShiftPunch SET PunchType = ExtractValue(PunchTimeXML, '/Punch[$i]/PunchType'),
        Location = ExtractValue(PunchTimeXML, '/Punch[$i]/Location'), PunchTime = ExtractValue(PunchTimeXML, '/Punch[$i]/PunchTime')
        WHERE PunchID = ID;
    END IF;
    SET i = i + 1;
  END WHILE;
  SELECT 'Punches saved.' AS Message;
END //
CREATE PROCEDURE Select_OvertimeInformation()
  SELECT o.OvertimeID, o.EmployeeID, e.EmployeeName, o.OvertimeStartTime, o.OvertimeEndTime, o.WorkleaderID, w.EmployeeName AS WorkleaderName
  FROM Overtime o JOIN Employee e ON e.EmployeeID = o.EmployeeID LEFT JOIN Employee w ON w.EmployeeID = o.WorkleaderID
  ORDER BY o.OvertimeStartTime //
CREATE PROCEDURE Upsert_Overtime(OvertimeXML TEXT)
BEGIN
  DECLARE ID INT DEFAULT NULLIF(ExtractValue(OvertimeXML, '/Overtime/OvertimeID'), '');
  DECLARE StartTime DATETIME DEFAULT ExtractValue(OvertimeXML, '/Overtime/OvertimeStartTime');
  DECLARE EndTime DATETIME DEFAULT ExtractValue(OvertimeXML, '/Overtime/OvertimeEndTime');
  IF ExtractValue(OvertimeXML, '/Overtime/DeleteFlag') = 'true' THEN
    DELETE FROM Overtime WHERE OvertimeID = ID;
    SELECT 'Overtime deleted.' AS Message;
  ELSEIF EndTime <= StartTime THEN
    SELECT 'Not saved: the end must come after the start.' AS Message;
  ELSE
    INSERT INTO Overtime (OvertimeID, EmployeeID, WorkleaderID, OvertimeStartTime, OvertimeEndTime) VALUES (ID,
      ExtractValue(OvertimeXML, '/Overtime/EmployeeID'), NULLIF(ExtractValue(OvertimeXML, '/Overtime/WorkleaderID'), ''), StartTime, EndTime)
      ON DUPLICATE KEY UPDATE EmployeeID = VALUES(EmployeeID), WorkleaderID = VALUES(WorkleaderID),
        OvertimeStartTime = StartTime, OvertimeEndTime = EndTime;
    SELECT 'Overtime saved.' AS Message;
  END IF;
END //
CREATE PROCEDURE Select_TimeOffInformation()
  SELECT t.TimeOffID, t.EmployeeID, e.EmployeeName, t.TimeOffTypeID, t.TimeOffStartTime, t.TimeOffEndTime, t.WorkleaderID,
    w.EmployeeName AS WorkleaderName
  FROM TimeOff t JOIN Employee e ON e.EmployeeID = t.EmployeeID LEFT JOIN Employee w ON w.EmployeeID = t.WorkleaderID
  ORDER BY t.TimeOffStartTime //
CREATE PROCEDURE Upsert_TimeOff(TimeOffID INT, EmployeeID INT, WorkleaderID INT, TimeOffStartTime DATETIME, TimeOffEndTime DATETIME,
  TimeOffTypeID INT, DeleteFlag BOOLEAN)
BEGIN
  IF DeleteFlag THEN
    DELETE FROM TimeOff WHERE TimeOff.TimeOffID = TimeOffID;
    SELECT 'Time off deleted.' AS Message;
  ELSEIF TimeOffEndTime <= TimeOffStartTime THEN
    SELECT 'Not saved: the end must come after the start.' AS Message;
  ELSE
    INSERT INTO TimeOff (TimeOffID, EmployeeID, WorkleaderID, TimeOffTypeID, TimeOffStartTime, TimeOffEndTime)
      VALUES (TimeOffID, EmployeeID, WorkleaderID, TimeOffTypeID, TimeOffStartTime, TimeOffEndTime)
      ON DUPLICATE KEY UPDATE EmployeeID = VALUES(EmployeeID), WorkleaderID = VALUES(WorkleaderID), TimeOffTypeID = VALUES(TimeOffTypeID),
        TimeOffStartTime = VALUES(TimeOffStartTime), TimeOffEndTime = VALUES(TimeOffEndTime);
    SELECT 'Time off saved.' AS Message;
  END IF;
END //
DELIMITER ;
