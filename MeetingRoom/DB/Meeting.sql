-- Meeting.mdb: the booking database, in SQLite's dialect (made by start.sh when missing).
CREATE TABLE Users (
    UserId TEXT COLLATE NOCASE PRIMARY KEY,
    UserName TEXT,
    Password TEXT,
    Admin_flag TEXT
);
CREATE TABLE Room (
    RoomId INTEGER PRIMARY KEY AUTOINCREMENT,
    RoomName TEXT COLLATE NOCASE
);
CREATE TABLE Meeting (
    Serial INTEGER PRIMARY KEY AUTOINCREMENT,
    MeetingDate DATETIME,
    TimeSpan TEXT,
    RoomId INTEGER,
    AttendantCount TEXT,
    Device TEXT,
    Ather TEXT,
    MeetingMemo TEXT,
    Upd_Userid TEXT COLLATE NOCASE,
    Upd_Dtime DATETIME
);
-- Date/Time columns: date text written into them is stored as a date, as Jet does.
CREATE TRIGGER MeetingDates AFTER INSERT ON Meeting
BEGIN
    UPDATE Meeting SET MeetingDate = CDate(NEW.MeetingDate), Upd_Dtime = CDate(NEW.Upd_Dtime) WHERE Serial = NEW.Serial;
END;
-- admin / 111111, the password DesClass.Encode'd
INSERT INTO Users (UserId, UserName, Password, Admin_flag) VALUES ('admin', '管理员', 'i+X2lF3OhwY=', '1');
