-- Schema of UsersDB for what the task list reads and never creates (TaskCategory, Categories and
-- DayTimes it creates itself on first use). TableTask is read by column position:
-- 0 key, 1 user, 2 title + '|' + TaskCategory key, 3 text, 4 date.
-- On SQL Server run it once: sqlcmd -S .\SQLEXPRESS -E -Q "create database UsersDB" and
-- sqlcmd -S .\SQLEXPRESS -E -d UsersDB -i UsersDB.sql
create table TableUser (UserID int identity(1,1) primary key, UserName nvarchar(50));
-- The user name that tasklist.GetTheUserName sets.
insert into TableUser (UserName) values ('wetrwrw');
create table TableTask (TaskID int identity(1,1) primary key, UserID int, TaskTitle nvarchar(2000), TaskText nvarchar(4000), TaskDate datetime);
