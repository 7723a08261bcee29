-- The tables that the procedure's cursors read. An OrgUsr row places the collaborator OrgCUseCod
-- under the supervisor OrgJUseCod; an open registration has OrgFchFinReg 0001-01-01.
CREATE TABLE OrgUsr (
   OrgJUseCod varchar,
   OrgCUseCod varchar,
   OrgFchIniReg date,
   OrgFchFinReg date
);

CREATE TABLE OrgCaraUsr (
   OrgCUseCod varchar,
   OrgCUseApePat varchar,
   OrgCUseNom varchar,
   OrgCUseActivo varchar
);

CREATE TABLE ActCal (
   ActCod varchar,
   CActResEstado varchar,
   ResUseCod varchar,
   CActFchLim date,
   CActFchIni date,
   CActFchFin date,
   CActFchRepr date
);
