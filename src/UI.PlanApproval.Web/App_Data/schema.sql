create table sysBaseUser (usrSysNo smallint primary key, usrName varchar(50) not null, depCode varchar(10));
create table sysMenuBase (menuID varchar(20), usrSysNo smallint, mnuMod varchar(10), primary key (menuID, usrSysNo));
create table codDepartName (depCode varchar(10) primary key, depName varchar(50) not null);
create table codRankName (rnkCode varchar(10) primary key, rnkName varchar(50) not null);
create table codTrlPlanCode (acmYear smallint, plnTrlPlanCode varchar(20), plnTrlPlanName varchar(100) not null, plnTrlKind varchar(6) not null, primary key (acmYear, plnTrlPlanCode));
create table actPlanApproval (acmYear smallint, plnTrlAppCode int, plnTrlPlanCode varchar(20) not null, plnTrlAppName varchar(100) not null,
  appTrlCountry varchar(50), appTrlCity varchar(50), appTrlSDate date, appTrlEDate date, plnModifyFlag varchar(1), plnModifyPrjNo varchar(20),
  plnModifyDate date, codCodeVer smallint, codModifyUser varchar(50), codModifyDTime timestamp, primary key (acmYear, plnTrlAppCode));
create table codTrlMember (acmYear smallint, plnTrlAppCode int, ctmDepCode varchar(10) not null, ctmUserSysNo smallint, ctmRankCode varchar(10) not null,
  ctmModifyUser varchar(50), ctmModifyDTime timestamp, primary key (acmYear, plnTrlAppCode, ctmUserSysNo));
create table actMain (acmYear smallint, plnTrlAppCode int);
create table bgtTrlBudget (acmYear smallint, plnTrlAppCode int);

insert into codDepartName values ('D01', '企劃處'), ('D02', '會計室');
insert into sysBaseUser values (1, '王小明', 'D01'), (2, '李大華', 'D02'), (3, '陳美玲', 'D01');
insert into sysMenuBase values ('PLN01', 1, 'RW');
insert into codRankName values ('R1', '處長'), ('R2', '科長'), ('R3', '科員');
insert into codTrlPlanCode select extract(year from current_date), c, n, k
  from (values ('P001', '兩岸交流考察', '029201'), ('P002', '國外研習', '029301'), ('P003', '專業訓練', '020102')) v (c, n, k);
insert into actPlanApproval (acmYear, plnTrlAppCode, plnTrlPlanCode, plnTrlAppName, appTrlCountry, appTrlCity, appTrlSDate, appTrlEDate, plnModifyPrjNo, codCodeVer)
  select extract(year from current_date), a, c, n, co, ci, current_date + s, current_date + s + 4, m, extract(year from current_date)
  from (values (1, 'P001', '上海產業考察', '中國', '上海', 30, null), (2, 'P002', '東京研討會', '日本', '東京', 60, 'M01'), (3, 'P003', '新進人員訓練', '臺灣', '臺北', 10, null)) v (a, c, n, co, ci, s, m);
insert into codTrlMember select extract(year from current_date), 1, 'D01', 3, 'R3';
insert into bgtTrlBudget select extract(year from current_date), 3;
