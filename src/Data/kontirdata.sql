/* =============================================================================================
   kontirdata: the database of naplodotnet on SQL Server (2016 SP1 or later).

   Run it against an empty database made first; the file is UTF-8 (-f 65001), e.g.
       sqlcmd -S localhost -Q "CREATE DATABASE kontirdata"
       sqlcmd -S localhost -d kontirdata -f 65001 -i src/Data/kontirdata.sql
   Running it again leaves existing tables and data in place and renews the views, functions,
   procedures and the trigger.

   1. a table for each entity of kontirdataEntities, as the model maps it (its tests compare the two)
   2. the other tables the program's own SQL text names
   3. views, 4. functions, 5. procedures the program's SQL reads and executes
   Not here: what only the program's hidden text names; the ~90 tables Idoszaktorolheto only
   looks for in sys.tables (a period may be deleted only while none of them exists);
   CSOPORTNEVEK, whose column names alone are read, as the delivery file's layout codes; and the
   $izt of GetAllHivbizonylat, which is no valid table name.
   ============================================================================================= */
SET ANSI_NULLS ON;
SET QUOTED_IDENTIFIER ON;
GO

/* ---------------------------------------------------------------------------------------------
   1. The tables of kontirdataEntities: one a DbSet, each column as the model maps it (strings
      nvarchar(max), string keys nvarchar(128), decimals decimal(38,10), a lone int key identity
      unless the model says the program assigns it).
   --------------------------------------------------------------------------------------------- */

IF OBJECT_ID(N'dbo.afatip', N'U') IS NULL
CREATE TABLE dbo.afatip (
    afatipid int IDENTITY(1,1) NOT NULL,
    afa decimal(38,10) NOT NULL,
    afabiznev nvarchar(max) NULL,
    afatetnev nvarchar(max) NULL,
    afatipusid int NOT NULL,
    ervkezd datetime NOT NULL,
    hasznalt smallint NULL,
    modidate datetime NULL,
    akttol datetime NULL,
    aktig datetime NULL,
    afakulcs nvarchar(max) NULL,
    CONSTRAINT PK_afatip PRIMARY KEY (afatipid)
);
GO

IF OBJECT_ID(N'dbo.afatipusok', N'U') IS NULL
CREATE TABLE dbo.afatipusok (
    afatipusid int IDENTITY(1,1) NOT NULL,
    afatipus_nev nvarchar(max) NULL,
    hasznalt smallint NULL,
    CONSTRAINT PK_afatipusok PRIMARY KEY (afatipusid)
);
GO

IF OBJECT_ID(N'dbo.akkpb', N'U') IS NULL
CREATE TABLE dbo.akkpb (
    idoszak_azonosito smallint NOT NULL,
    tipus smallint NOT NULL,
    akkpbid nvarchar(128) NOT NULL,
    akkpbmegnevezes nvarchar(max) NULL,
    akkfksz nvarchar(max) NULL,
    akkpbafa nvarchar(max) NULL,
    akkpbell nvarchar(max) NULL,
    akkpbkjell nvarchar(max) NULL,
    akkpbmegj nvarchar(max) NULL,
    gyujto_kod nvarchar(max) NULL,
    nevu nvarchar(max) NULL,
    azonosito int NULL,
    telephely nvarchar(max) NULL,
    telephelynev nvarchar(max) NULL,
    intezetkod smallint NULL,
    intezetcikk nvarchar(max) NULL,
    intezet nvarchar(max) NULL,
    felso int NULL,
    szabad int NULL,
    szazalek decimal(38,10) NULL,
    neve nvarchar(max) NULL,
    azon nvarchar(max) NULL,
    telkod nvarchar(max) NULL,
    telnev nvarchar(max) NULL,
    intkod smallint NULL,
    intcikk nvarchar(max) NULL,
    intnev nvarchar(max) NULL,
    CONSTRAINT PK_akkpb PRIMARY KEY (idoszak_azonosito, tipus, akkpbid)
);
GO

IF OBJECT_ID(N'dbo.apeh_ael', N'U') IS NULL
CREATE TABLE dbo.apeh_ael (
    azon int IDENTITY(1,1) NOT NULL,
    nyomtip_azon nvarchar(max) NULL,
    afakulcsok nvarchar(max) NULL,
    ertekesit smallint NOT NULL,
    gyujtokodok nvarchar(max) NULL,
    megnevezes nvarchar(max) NULL,
    nemkellafa smallint NOT NULL,
    sorfajta smallint NOT NULL,
    sorrend decimal(38,10) NOT NULL,
    CELAT nvarchar(max) NULL,
    ROVATAZON nvarchar(max) NULL,
    ROVATTIPUSA nvarchar(max) NULL,
    megjegyzes nvarchar(max) NULL,
    CONSTRAINT PK_apeh_ael PRIMARY KEY (azon)
);
GO

IF OBJECT_ID(N'dbo.apeh_agy', N'U') IS NULL
CREATE TABLE dbo.apeh_agy (
    gyujto_kod nvarchar(128) NOT NULL,
    megnevezes nvarchar(max) NULL,
    CONSTRAINT PK_apeh_agy PRIMARY KEY (gyujto_kod)
);
GO

IF OBJECT_ID(N'dbo.apeh_apv', N'U') IS NULL
CREATE TABLE dbo.apeh_apv (
    valt_nev nvarchar(128) NOT NULL,
    valt_formatum nvarchar(max) NULL,
    valt_hint nvarchar(max) NULL,
    valt_hossz int NULL,
    valt_label nvarchar(max) NULL,
    valt_mezo nvarchar(max) NULL,
    valt_mezobol int NULL,
    valt_sorrend int NULL,
    valt_tabla nvarchar(max) NULL,
    valt_tipus nvarchar(max) NULL,
    CONSTRAINT PK_apeh_apv PRIMARY KEY (valt_nev)
);
GO

IF OBJECT_ID(N'dbo.apeh_ias', N'U') IS NULL
CREATE TABLE dbo.apeh_ias (
    kulcs int NOT NULL,
    bef_bizszam nvarchar(max) NULL,
    fizetendo_ado decimal(38,10) NULL,
    fizetett_ado decimal(38,10) NULL,
    hatarozat_datum datetime NULL,
    hatarozat_szam nvarchar(max) NULL,
    megfiz_dat datetime NULL,
    CONSTRAINT PK_apeh_ias PRIMARY KEY (kulcs)
);
GO

IF OBJECT_ID(N'dbo.apeh_iasr', N'U') IS NULL
CREATE TABLE dbo.apeh_iasr (
    kulcs int NOT NULL,
    bef_bizszam nvarchar(max) NULL,
    fizetendo_ado decimal(38,10) NULL,
    fizetett_ado decimal(38,10) NULL,
    hatarozat_datum datetime NULL,
    hatarozat_szam nvarchar(max) NULL,
    megfiz_dat datetime NULL,
    CONSTRAINT PK_apeh_iasr PRIMARY KEY (kulcs)
);
GO

IF OBJECT_ID(N'dbo.apeh_nyo', N'U') IS NULL
CREATE TABLE dbo.apeh_nyo (
    nyomtip_azon nvarchar(128) NOT NULL,
    kod nvarchar(128) NOT NULL,
    adattip nvarchar(max) NULL,
    adoazon nvarchar(max) NULL,
    dinamikus smallint NOT NULL,
    eazon nvarchar(max) NULL,
    feltetel nvarchar(max) NULL,
    ig nvarchar(max) NULL,
    kellnullas smallint NULL,
    keplet nvarchar(max) NULL,
    lap nvarchar(max) NULL,
    max_hossz smallint NULL,
    nemhaszn1 smallint NULL,
    nemhaszn2 smallint NULL,
    nemhaszn3 smallint NULL,
    nemhaszn4 smallint NULL,
    nemhaszn5 smallint NULL,
    nemhaszn6 smallint NULL,
    oszlop smallint NULL,
    sor smallint NULL,
    tol nvarchar(max) NULL,
    CONSTRAINT PK_apeh_nyo PRIMARY KEY (nyomtip_azon, kod)
);
GO

IF OBJECT_ID(N'dbo.apeh_nyt', N'U') IS NULL
CREATE TABLE dbo.apeh_nyt (
    nyomtip_azon nvarchar(128) NOT NULL,
    hasznalt smallint NOT NULL,
    megnev nvarchar(max) NULL,
    nyomtip_friss datetime NULL,
    tablazat smallint NULL,
    CONSTRAINT PK_apeh_nyt PRIMARY KEY (nyomtip_azon)
);
GO

IF OBJECT_ID(N'dbo.arfolyam', N'U') IS NULL
CREATE TABLE dbo.arfolyam (
    bankid int NOT NULL,
    devrovnev nvarchar(128) NOT NULL,
    devdat datetime NOT NULL,
    deverte decimal(38,10) NOT NULL,
    devertk decimal(38,10) NOT NULL,
    devertv decimal(38,10) NOT NULL,
    deverteure decimal(38,10) NOT NULL,
    deverteurk decimal(38,10) NOT NULL,
    deverteurv decimal(38,10) NOT NULL,
    CONSTRAINT PK_arfolyam PRIMARY KEY (bankid, devrovnev, devdat)
);
GO

IF OBJECT_ID(N'dbo.bank', N'U') IS NULL
CREATE TABLE dbo.bank (
    bankid int IDENTITY(1,1) NOT NULL,
    banknev nvarchar(max) NULL,
    rnev nvarchar(max) NULL,
    hasznalt smallint NULL,
    CONSTRAINT PK_bank PRIMARY KEY (bankid)
);
GO

IF OBJECT_ID(N'dbo.devizatip', N'U') IS NULL
CREATE TABLE dbo.devizatip (
    devrovnev nvarchar(128) NOT NULL,
    devnev nvarchar(max) NULL,
    hasznalt smallint NULL,
    CONSTRAINT PK_devizatip PRIMARY KEY (devrovnev)
);
GO

IF OBJECT_ID(N'dbo.dockat', N'U') IS NULL
CREATE TABLE dbo.dockat (
    dokid int NOT NULL,
    kategoriaid int NOT NULL,
    CONSTRAINT PK_dockat PRIMARY KEY (dokid, kategoriaid)
);
GO

IF OBJECT_ID(N'dbo.dokumentumok', N'U') IS NULL
CREATE TABLE dbo.dokumentumok (
    dokid int IDENTITY(1,1) NOT NULL,
    biztipid int NULL,
    bszam int NULL,
    ev smallint NULL,
    dokguid uniqueidentifier NULL,
    doknev nvarchar(max) NULL,
    dokmegjegyzes nvarchar(max) NULL,
    partnerid int NULL,
    CONSTRAINT PK_dokumentumok PRIMARY KEY (dokid)
);
GO

IF OBJECT_ID(N'dbo.felbontas_kont', N'U') IS NULL
CREATE TABLE dbo.felbontas_kont (
    f_id int IDENTITY(1,1) NOT NULL,
    kulcs int NOT NULL,
    bizonylatid int NULL,
    f_ertek decimal(38,10) NULL,
    f_ertekvaluta decimal(38,10) NULL,
    f_szazalek decimal(38,10) NULL,
    kh_kod int NULL,
    kv_kod int NULL,
    m01 int NULL,
    -- named by the program's own SQL, not mapped by the model
    fbonttip smallint NULL,
    CONSTRAINT PK_felbontas_kont PRIMARY KEY (f_id)
);
GO

IF OBJECT_ID(N'dbo.felbontashp', N'U') IS NULL
CREATE TABLE dbo.felbontashp (
    f_id int IDENTITY(1,1) NOT NULL,
    kulcs int NOT NULL,
    bizonylatid int NULL,
    f_ertek decimal(38,10) NULL,
    f_ertekvaluta decimal(38,10) NULL,
    f_szazalek decimal(38,10) NULL,
    kh_kod int NULL,
    kv_kod int NULL,
    m01 int NULL,
    CONSTRAINT PK_felbontashp PRIMARY KEY (f_id)
);
GO

IF OBJECT_ID(N'dbo.felbontasr', N'U') IS NULL
CREATE TABLE dbo.felbontasr (
    f_id int IDENTITY(1,1) NOT NULL,
    kulcs int NOT NULL,
    f_ertek decimal(38,10) NULL,
    f_ertekvaluta decimal(38,10) NULL,
    f_szazalek decimal(38,10) NULL,
    kh_kod int NULL,
    kv_kod int NULL,
    m01 int NULL,
    CONSTRAINT PK_felbontasr PRIMARY KEY (f_id)
);
GO

IF OBJECT_ID(N'dbo.felbonttipkhp', N'U') IS NULL
CREATE TABLE dbo.felbonttipkhp (
    felbonttipid int IDENTITY(1,1) NOT NULL,
    fbonttip smallint NOT NULL,
    fbontnev nvarchar(max) NULL,
    fbontleiras nvarchar(max) NULL,
    felbaktiv smallint NULL,
    CONSTRAINT PK_felbonttipkhp PRIMARY KEY (felbonttipid)
);
GO

IF OBJECT_ID(N'dbo.fizfelsz', N'U') IS NULL
CREATE TABLE dbo.fizfelsz (
    fizfelszid int IDENTITY(1,1) NOT NULL,
    biztipid int NULL,
    bszam int NULL,
    ev smallint NULL,
    fizfelsz_dat datetime NULL,
    -- named by the program's own SQL, not mapped by the model
    foszlaid int NULL,
    CONSTRAINT PK_fizfelsz PRIMARY KEY (fizfelszid)
);
GO

IF OBJECT_ID(N'dbo.idoszak', N'U') IS NULL
CREATE TABLE dbo.idoszak (
    idoszak_azonosito smallint IDENTITY(1,1) NOT NULL,
    idoszak_nev nvarchar(max) NULL,
    idoszak_kezdete datetime NULL,
    idoszak_vege datetime NULL,
    hpparam nvarchar(max) NULL,
    hasznalt smallint NULL,
    -- named by the program's own SQL, not mapped by the model
    azonosito AS idoszak_azonosito,
    CONSTRAINT PK_idoszak PRIMARY KEY (idoszak_azonosito)
);
GO

IF OBJECT_ID(N'dbo.kategoria', N'U') IS NULL
CREATE TABLE dbo.kategoria (
    kategoriaid int IDENTITY(1,1) NOT NULL,
    kategorianev nvarchar(max) NULL,
    kategoria_szulo int NOT NULL,
    CONSTRAINT PK_kategoria PRIMARY KEY (kategoriaid)
);
GO

IF OBJECT_ID(N'dbo.kexfej', N'U') IS NULL
CREATE TABLE dbo.kexfej (
    kexfejid int IDENTITY(1,1) NOT NULL,
    kexfejkod nvarchar(max) NULL,
    megnevezes nvarchar(max) NULL,
    exc_ev int NULL,
    exc_sablonnev nvarchar(max) NULL,
    exc_verzio datetime NULL,
    CONSTRAINT PK_kexfej PRIMARY KEY (kexfejid)
);
GO

IF OBJECT_ID(N'dbo.kexsor', N'U') IS NULL
CREATE TABLE dbo.kexsor (
    range_id int IDENTITY(1,1) NOT NULL,
    kexfejid int NOT NULL,
    munkafuzet_id int NULL,
    range_name nvarchar(max) NULL,
    range_type nvarchar(max) NULL,
    range_keplet nvarchar(max) NULL,
    range_col1 int NULL,
    range_col2 int NULL,
    range_row1 int NULL,
    range_row2 int NULL,
    range_din smallint NULL,
    CONSTRAINT PK_kexsor PRIMARY KEY (range_id)
);
GO

IF OBJECT_ID(N'dbo.kiv_kv_kh', N'U') IS NULL
CREATE TABLE dbo.kiv_kv_kh (
    listakod int NOT NULL,
    kruserid int NOT NULL,
    fbonttip smallint NOT NULL,
    felbonttipid int NOT NULL,
    -- named by the program's own SQL, not mapped by the model
    kltseghely nvarchar(100) NULL,
    kombinacio nvarchar(100) NULL,
    khktgvaktiv nvarchar(1) NULL,
    pcsoport int NULL,
    felhasznalo int NULL,
    felbontipus int NULL,
    CONSTRAINT PK_kiv_kv_kh PRIMARY KEY (listakod, kruserid, fbonttip, felbonttipid)
);
GO

IF OBJECT_ID(N'dbo.kivpartner', N'U') IS NULL
CREATE TABLE dbo.kivpartner (
    listakod int NOT NULL,
    kruserid int NOT NULL,
    partnerid int NOT NULL,
    CONSTRAINT PK_kivpartner PRIMARY KEY (listakod, kruserid, partnerid)
);
GO

IF OBJECT_ID(N'dbo.kontirsav', N'U') IS NULL
CREATE TABLE dbo.kontirsav (
    kulcs int IDENTITY(1,1) NOT NULL,
    idoszak_azonosito smallint NOT NULL,
    konyvtip smallint NULL,
    fiokkod int NULL,
    programkod int NULL,
    sorazonosito int NULL,
    s05 datetime NULL,
    s20 nvarchar(max) NULL,
    s25 nvarchar(max) NULL,
    s27 nvarchar(max) NULL,
    s30 nvarchar(max) NULL,
    s35 nvarchar(max) NULL,
    s40 nvarchar(max) NULL,
    s45 nvarchar(max) NULL,
    s50 nvarchar(max) NULL,
    s55 decimal(38,10) NULL,
    afatipid int NULL,
    s60 decimal(38,10) NULL,
    s65 decimal(38,10) NULL,
    s70 decimal(38,10) NULL,
    partnerid int NULL,
    s85 datetime NULL,
    s90 nvarchar(max) NULL,
    s95 nvarchar(max) NULL,
    devertek decimal(38,10) NULL,
    devrovnev nvarchar(max) NULL,
    kerekit decimal(38,10) NULL,
    afadat datetime NULL,
    arfolyam decimal(38,10) NULL,
    devarf nvarchar(max) NULL,
    bankid int NULL,
    fdat datetime NULL,
    pbiz nvarchar(max) NULL,
    afabais nvarchar(max) NULL,
    hivjell nvarchar(max) NULL,
    valos smallint NULL,
    kruserid int NULL,
    sorszam int NULL,
    kipontoz smallint NULL,
    bizonylatid int NOT NULL,
    vegleges smallint NULL,
    rogzdat datetime NULL,
    afagyujt nvarchar(max) NULL,
    devafa decimal(38,10) NULL,
    devnetto decimal(38,10) NULL,
    CONSTRAINT PK_kontirsav PRIMARY KEY (kulcs)
);
GO

IF OBJECT_ID(N'dbo.kontirsavhp', N'U') IS NULL
CREATE TABLE dbo.kontirsavhp (
    kulcs int IDENTITY(1,1) NOT NULL,
    idoszak_azonosito smallint NOT NULL,
    konyvtip smallint NULL,
    fiokkod int NULL,
    programkod int NULL,
    sorazonosito int NULL,
    s05 datetime NULL,
    s20 nvarchar(max) NULL,
    s25 nvarchar(max) NULL,
    s27 nvarchar(max) NULL,
    s30 nvarchar(max) NULL,
    s35 nvarchar(max) NULL,
    s40 nvarchar(max) NULL,
    s45 nvarchar(max) NULL,
    s50 nvarchar(max) NULL,
    s55 decimal(38,10) NULL,
    afatipid int NULL,
    s60 decimal(38,10) NULL,
    s65 decimal(38,10) NULL,
    s70 decimal(38,10) NULL,
    partnerid int NULL,
    s85 datetime NULL,
    s90 nvarchar(max) NULL,
    s95 nvarchar(max) NULL,
    devertek decimal(38,10) NULL,
    devrovnev nvarchar(max) NULL,
    kerekit decimal(38,10) NULL,
    afadat datetime NULL,
    arfolyam decimal(38,10) NULL,
    devarf nvarchar(max) NULL,
    bankid int NULL,
    fdat datetime NULL,
    pbiz nvarchar(max) NULL,
    afabais nvarchar(max) NULL,
    hivjell nvarchar(max) NULL,
    valos smallint NULL,
    kruserid int NULL,
    sorszam int NULL,
    kipontoz smallint NULL,
    bizonylatid int NOT NULL,
    vegleges smallint NULL,
    rogzdat datetime NULL,
    afagyujt nvarchar(max) NULL,
    devafa decimal(38,10) NULL,
    devnetto decimal(38,10) NULL,
    CONSTRAINT PK_kontirsavhp PRIMARY KEY (kulcs)
);
GO

IF OBJECT_ID(N'dbo.kontirsavr', N'U') IS NULL
CREATE TABLE dbo.kontirsavr (
    kulcs int IDENTITY(1,1) NOT NULL,
    idoszak_azonosito smallint NOT NULL,
    konyvtip smallint NULL,
    fiokkod int NULL,
    programkod int NULL,
    sorazonosito int NULL,
    s05 datetime NULL,
    s20 nvarchar(max) NULL,
    s25 nvarchar(max) NULL,
    s27 nvarchar(max) NULL,
    s30 nvarchar(max) NULL,
    s35 nvarchar(max) NULL,
    s40 nvarchar(max) NULL,
    s45 nvarchar(max) NULL,
    s50 nvarchar(max) NULL,
    s55 decimal(38,10) NULL,
    afatipid int NULL,
    s60 decimal(38,10) NULL,
    s65 decimal(38,10) NULL,
    s70 decimal(38,10) NULL,
    partnerid int NULL,
    s85 datetime NULL,
    s90 nvarchar(max) NULL,
    s95 nvarchar(max) NULL,
    devertek decimal(38,10) NULL,
    devrovnev nvarchar(max) NULL,
    kerekit decimal(38,10) NULL,
    afadat datetime NULL,
    arfolyam decimal(38,10) NULL,
    devarf nvarchar(max) NULL,
    bankid int NULL,
    fdat datetime NULL,
    pbiz nvarchar(max) NULL,
    afabais nvarchar(max) NULL,
    hivjell nvarchar(max) NULL,
    valos smallint NULL,
    kruserid int NULL,
    sorszam int NULL,
    kipontoz smallint NULL,
    bizonylatid int NOT NULL,
    vegleges smallint NULL,
    rogzdat datetime NULL,
    afagyujt nvarchar(max) NULL,
    devafa decimal(38,10) NULL,
    devnetto decimal(38,10) NULL,
    -- named by the program's own SQL, not mapped by the model
    fokonyv_szamla nvarchar(50) NULL,
    alszamla nvarchar(50) NULL,
    kazon_szamla nvarchar(50) NULL,
    [vezerlés] nvarchar(50) NULL,
    iid int NULL,
    mozgassorazonosito int NULL,
    CONSTRAINT PK_kontirsavr PRIMARY KEY (kulcs)
);
GO

IF OBJECT_ID(N'dbo.kontirtelephelies', N'U') IS NULL
CREATE TABLE dbo.kontirtelephelies (
    cegkod nvarchar(128) NOT NULL,
    jogalany_jogcsoport nvarchar(max) NULL,
    alszamla_alsz nvarchar(max) NULL,
    CONSTRAINT PK_kontirtelephelies PRIMARY KEY (cegkod)
);
GO

IF OBJECT_ID(N'dbo.krceg', N'U') IS NULL
CREATE TABLE dbo.krceg (
    krcegid int NOT NULL,
    profile nvarchar(max) NULL,
    CONSTRAINT PK_krceg PRIMARY KEY (krcegid)
);
GO
-- The company row whose profile GetCegadatok reads and SaveCegParam writes; the program makes none.
IF NOT EXISTS (SELECT 1 FROM dbo.krceg)
    INSERT INTO dbo.krceg (krcegid, profile) VALUES (1, NULL);
GO

IF OBJECT_ID(N'dbo.krgrjog', N'U') IS NULL
CREATE TABLE dbo.krgrjog (
    krusergroupid int NOT NULL,
    jog smallint NOT NULL,
    CONSTRAINT PK_krgrjog PRIMARY KEY (krusergroupid, jog)
);
GO

IF OBJECT_ID(N'dbo.kruser', N'U') IS NULL
CREATE TABLE dbo.kruser (
    kruserid int IDENTITY(1,1) NOT NULL,
    accnev nvarchar(max) NULL,
    jelszo nvarchar(max) NULL,
    krusernev nvarchar(max) NULL,
    krusergroupid int NOT NULL,
    email nvarchar(max) NULL,
    mobilszam nvarchar(max) NULL,
    userprofile nvarchar(max) NULL,
    ervveg datetime NULL,
    biztszint smallint NULL,
    biztkod nvarchar(max) NULL,
    generalva datetime NULL,
    CONSTRAINT PK_kruser PRIMARY KEY (kruserid)
);
GO

IF OBJECT_ID(N'dbo.krusergroup', N'U') IS NULL
CREATE TABLE dbo.krusergroup (
    krusergroupid int IDENTITY(1,1) NOT NULL,
    ugnev nvarchar(max) NULL,
    ugprofile nvarchar(max) NULL,
    ervveg datetime NULL,
    CONSTRAINT PK_krusergroup PRIMARY KEY (krusergroupid)
);
GO

IF OBJECT_ID(N'dbo.kruserjog', N'U') IS NULL
CREATE TABLE dbo.kruserjog (
    kruserid int NOT NULL,
    jog smallint NOT NULL,
    ervkezd datetime NULL,
    ervveg datetime NULL,
    CONSTRAINT PK_kruserjog PRIMARY KEY (kruserid, jog)
);
GO

IF OBJECT_ID(N'dbo.listaparam', N'U') IS NULL
CREATE TABLE dbo.listaparam (
    listakod int NOT NULL,
    kruserid int NOT NULL,
    param nvarchar(max) NULL,
    CONSTRAINT PK_listaparam PRIMARY KEY (listakod, kruserid)
);
GO

IF OBJECT_ID(N'dbo.partner', N'U') IS NULL
CREATE TABLE dbo.partner (
    partnerid int IDENTITY(1,1) NOT NULL,
    pidregi int NULL,
    partner_kod nvarchar(max) NULL,
    megnev nvarchar(max) NULL,
    nev1 nvarchar(max) NULL,
    nev2 nvarchar(max) NULL,
    orszag nvarchar(max) NULL,
    irsz nvarchar(max) NULL,
    telepules nvarchar(max) NULL,
    utca nvarchar(max) NULL,
    kozterjell nvarchar(max) NULL,
    hazszam nvarchar(max) NULL,
    epulet nvarchar(max) NULL,
    lepcsohaz nvarchar(max) NULL,
    emelet nvarchar(max) NULL,
    ajto nvarchar(max) NULL,
    megjegyzes nvarchar(max) NULL,
    vevofszam nvarchar(max) NULL,
    szallitofszam nvarchar(max) NULL,
    engtermek smallint NULL,
    engforg smallint NULL,
    engpartcsoport smallint NULL,
    megjelenik smallint NULL,
    fizmodtip smallint NULL,
    csodjelzo smallint NULL,
    csjelzoindok nvarchar(max) NULL,
    ugyintezo nvarchar(max) NULL,
    telefon nvarchar(max) NULL,
    fax nvarchar(max) NULL,
    email nvarchar(max) NULL,
    adoszam nvarchar(max) NULL,
    euadoszam nvarchar(max) NULL,
    bankszam nvarchar(max) NULL,
    artipid int NULL,
    atutalasnap smallint NULL,
    kruserid int NULL,
    hasznalt smallint NULL,
    kulsoid nvarchar(max) NULL,
    engi decimal(38,10) NULL,
    jovengszam nvarchar(max) NULL,
    mukengszam nvarchar(max) NULL,
    idegenid nvarchar(max) NULL,
    param nvarchar(max) NULL,
    fokonyv int NULL,
    neve nvarchar(max) NULL,
    c1 nvarchar(max) NULL,
    c2 nvarchar(max) NULL,
    c3 nvarchar(max) NULL,
    c4 nvarchar(max) NULL,
    c5 nvarchar(max) NULL,
    c6 nvarchar(max) NULL,
    c7 nvarchar(max) NULL,
    c8 nvarchar(max) NULL,
    -- named by the program's own SQL, not mapped by the model
    nev nvarchar(max) NULL,
    hatalyba datetime NULL,
    hkod nvarchar(50) NULL,
    torolt smallint NULL,
    csoport nvarchar(10) NULL,
    KODSZAM nvarchar(20) NULL,
    ID_szamla nvarchar(100) NULL,
    CONSTRAINT PK_partner PRIMARY KEY (partnerid)
);
GO

IF OBJECT_ID(N'dbo.partner_fotip', N'U') IS NULL
CREATE TABLE dbo.partner_fotip (
    fotip int NOT NULL,
    notip nvarchar(max) NULL,
    CONSTRAINT PK_partner_fotip PRIMARY KEY (fotip)
);
GO

IF OBJECT_ID(N'dbo.partnerkulsoid', N'U') IS NULL
CREATE TABLE dbo.partnerkulsoid (
    partnerid int NOT NULL,
    kulsoid nvarchar(128) NOT NULL,
    szemely nvarchar(max) NULL,
    telfonszam nvarchar(max) NULL,
    faxszam nvarchar(max) NULL,
    email nvarchar(max) NULL,
    CONSTRAINT PK_partnerkulsoid PRIMARY KEY (partnerid, kulsoid)
);
GO

IF OBJECT_ID(N'dbo.pcsop', N'U') IS NULL
CREATE TABLE dbo.pcsop (
    partnerid int NOT NULL,
    pcstipid int NOT NULL,
    prim smallint NULL,
    CONSTRAINT PK_pcsop PRIMARY KEY (partnerid, pcstipid)
);
GO

IF OBJECT_ID(N'dbo.pcsoptip', N'U') IS NULL
CREATE TABLE dbo.pcsoptip (
    pcstipid int IDENTITY(1,1) NOT NULL,
    pcsnev nvarchar(max) NULL,
    engforg smallint NULL,
    engi decimal(38,10) NULL,
    engpartner smallint NULL,
    engtermek smallint NULL,
    CONSTRAINT PK_pcsoptip PRIMARY KEY (pcstipid)
);
GO

IF OBJECT_ID(N'dbo.pkontakt', N'U') IS NULL
CREATE TABLE dbo.pkontakt (
    partnerid int NOT NULL,
    tipus smallint NOT NULL,
    CONSTRAINT PK_pkontakt PRIMARY KEY (partnerid, tipus)
);
GO

IF OBJECT_ID(N'dbo.szamlatukor', N'U') IS NULL
CREATE TABLE dbo.szamlatukor (
    idoszak_azonosito smallint NOT NULL,
    f01 nvarchar(128) NOT NULL,
    f02 nvarchar(max) NULL,
    -- named by the program's own SQL, not mapped by the model
    fonev nvarchar(max) NULL,
    Linkedhp int NULL,
    mkod nvarchar(15) NULL,
    egyenleg decimal(19,4) NULL,
    sormukodes nvarchar(50) NULL,
    sorid int NULL,
    allapot smallint NULL,
    fokonyvitipus smallint NULL,
    bft nvarchar(50) NULL,
    fjelleg int NULL,
    ffajta nvarchar(50) NULL,
    formatum nvarchar(50) NULL,
    fogalomtar nvarchar(max) NULL,
    fmertekegyseg nvarchar(20) NULL,
    fmegnevezes nvarchar(max) NULL,
    fegysegar decimal(19,4) NULL,
    forintertek decimal(19,4) NULL,
    idegen nvarchar(max) NULL,
    CONSTRAINT PK_szamlatukor PRIMARY KEY (idoszak_azonosito, f01)
);
GO

IF OBJECT_ID(N'dbo.szamlatukornaplo', N'U') IS NULL
CREATE TABLE dbo.szamlatukornaplo (
    idoszak_azonosito smallint NOT NULL,
    fokszam nvarchar(128) NOT NULL,
    oszlopnev nvarchar(max) NULL,
    afafokszam nvarchar(max) NULL,
    afalehete smallint NULL,
    afaoszlop smallint NULL,
    afatipid int NOT NULL,
    hasznalt smallint NULL,
    idegen nvarchar(max) NULL,
    konyvelheto smallint NULL,
    tartorkov smallint NULL,
    typeazon smallint NULL,
    intper int NULL,
    f01 AS fokszam,
    fnev nvarchar(max) NULL,
    mk01 nvarchar(max) NULL,
    tartoss decimal(38,10) NULL,
    kovet decimal(38,10) NULL,
    egyenleg nvarchar(max) NULL,
    b nvarchar(max) NULL,
    k nvarchar(max) NULL,
    bfogalom nvarchar(max) NULL,
    allapot smallint NULL,
    fokonyvitipus smallint NULL,
    -- named by the program's own SQL, not mapped by the model
    azonosito int IDENTITY(1,1) NOT NULL,
    f02 AS oszlopnev,
    CONSTRAINT PK_szamlatukornaplo PRIMARY KEY (idoszak_azonosito, fokszam)
);
GO

IF OBJECT_ID(N'dbo.szjatabla', N'U') IS NULL
CREATE TABLE dbo.szjatabla (
    szjatablaid int IDENTITY(1,1) NOT NULL,
    evkezd datetime NULL,
    ervveg datetime NULL,
    ossztol decimal(38,10) NULL,
    osszig decimal(38,10) NULL,
    szazalek decimal(38,10) NULL,
    szjaossz decimal(38,10) NULL,
    CONSTRAINT PK_szjatabla PRIMARY KEY (szjatablaid)
);
GO

IF OBJECT_ID(N'dbo.telephely', N'U') IS NULL
CREATE TABLE dbo.telephely (
    telephelyid int IDENTITY(1,1) NOT NULL,
    partnerid int NOT NULL,
    orszag nvarchar(max) NULL,
    irsz nvarchar(max) NULL,
    telepules nvarchar(max) NULL,
    utca nvarchar(max) NULL,
    kozterjell nvarchar(max) NULL,
    hazszam nvarchar(max) NULL,
    epulet nvarchar(max) NULL,
    lepcsohaz nvarchar(max) NULL,
    emelet nvarchar(max) NULL,
    ajto nvarchar(max) NULL,
    ugyintezo nvarchar(max) NULL,
    telefon nvarchar(max) NULL,
    fax nvarchar(max) NULL,
    email nvarchar(max) NULL,
    -- named by the program's own SQL, not mapped by the model
    iroda_azonosito int NULL,
    cegkod nvarchar(50) NULL,
    CONSTRAINT PK_telephely PRIMARY KEY (telephelyid)
);
GO
/* ---------------------------------------------------------------------------------------------
   2. The other tables that the program's own SQL text names, with the columns it selects,
      inserts, updates and filters on.
   --------------------------------------------------------------------------------------------- */

-- Journal, cash and overhead documents: header (idoszak) and its ledger lines (fokszam). An account
-- with lines here cannot be deleted from the chart (SzamlatukorTorolheto).
IF OBJECT_ID(N'dbo.naplofejadatok', N'U') IS NULL
CREATE TABLE dbo.naplofejadatok (
    azonosito int IDENTITY(1,1) NOT NULL CONSTRAINT PK_naplofejadatok PRIMARY KEY,
    idoszak_azonosito smallint NOT NULL
);
GO
IF OBJECT_ID(N'dbo.naplofokonyvadatok', N'U') IS NULL
CREATE TABLE dbo.naplofokonyvadatok (
    azonosito int NOT NULL,
    fokszam nvarchar(128) NOT NULL
);
GO
IF OBJECT_ID(N'dbo.penztarbizonylatfej', N'U') IS NULL
CREATE TABLE dbo.penztarbizonylatfej (
    azonosito int IDENTITY(1,1) NOT NULL CONSTRAINT PK_penztarbizonylatfej PRIMARY KEY,
    idoszak_azonosito smallint NOT NULL
);
GO
IF OBJECT_ID(N'dbo.penztarbizonylatfokonyvadatok', N'U') IS NULL
CREATE TABLE dbo.penztarbizonylatfokonyvadatok (
    azonosito int NOT NULL,
    fokszam nvarchar(128) NOT NULL
);
GO
IF OBJECT_ID(N'dbo.rezsibizonylatfej', N'U') IS NULL
CREATE TABLE dbo.rezsibizonylatfej (
    azonosito int IDENTITY(1,1) NOT NULL CONSTRAINT PK_rezsibizonylatfej PRIMARY KEY,
    idoszak_azonosito smallint NOT NULL
);
GO
IF OBJECT_ID(N'dbo.rezsibizonylatfokonyvadatok', N'U') IS NULL
CREATE TABLE dbo.rezsibizonylatfokonyvadatok (
    azonosito int NOT NULL,
    fokszam nvarchar(128) NOT NULL
);
GO

-- Per-period settings that a new period copies from the previous one (IdoszakParamFeldolgoz).
IF OBJECT_ID(N'dbo.fokonyvi_konyvek', N'U') IS NULL
CREATE TABLE dbo.fokonyvi_konyvek (
    idoszak_azonosito smallint NOT NULL CONSTRAINT PK_fokonyvi_konyvek PRIMARY KEY,
    korrekcio smallint NULL,
    tk_vagy_atv smallint NULL,
    kt_adat_export_kell smallint NULL,
    gyujtoberlet smallint NULL,
    parameterezveleptek smallint NULL,
    naplok_szama int NULL,
    lapok_szama int NULL,
    kimutatasok_szamautomatikus smallint NULL,
    segedkonyvek_folytonossag_ell smallint NULL,
    fokonyvi_konyvek_lezarva smallint NULL,
    ev_elso_napja datetime NULL,
    ev_zarasi_idopontja datetime NULL,
    pont_tizedes_jele nvarchar(1) NULL,
    [mertekegység] nvarchar(20) NULL,
    tizedes_jegyek_szama smallint NULL,
    ev_20xy nvarchar(4) NULL,
    holap_fokonyvi_szamok_formatuma nvarchar(50) NULL,
    tulnyomt_kont_kor_bizonylatszam_kotelezo smallint NULL,
    tulnyomt_kont_kor_szamlazonosito_kotelezo smallint NULL,
    tulnyomt_tetel_diktaalasi_mod smallint NULL,
    tulnyomtatott_sablon_filenev nvarchar(260) NULL,
    kifolyo_utalvany_sablon_filenev nvarchar(260) NULL,
    postak_nem_forintum_sablon_filenev nvarchar(260) NULL,
    bejovo_penzforg_kozi_ut_azonositok nvarchar(max) NULL,
    kimeno_penzforg_kozi_ut_azonositok nvarchar(max) NULL,
    statisztikai_utalvanyok_azonositok nvarchar(max) NULL,
    devizautalvanyok_azonositok nvarchar(max) NULL,
    fokonyvi_kimutatasok nvarchar(max) NULL,
    fokonyvi_naplok nvarchar(max) NULL,
    hpparam nvarchar(max) NULL
);
GO
IF OBJECT_ID(N'dbo.penzkp_mappak', N'U') IS NULL
CREATE TABLE dbo.penzkp_mappak (
    idoszak_azonosito smallint NOT NULL CONSTRAINT PK_penzkp_mappak PRIMARY KEY,
    mukodesi_mod smallint NULL,
    penztarak_szama smallint NULL,
    aktualis_penztar smallint NULL,
    osszesitett_penztar smallint NULL,
    statuszok nvarchar(max) NULL,
    penzkp_azonosito_hossza smallint NULL,
    osszegek_formatuma nvarchar(50) NULL,
    ell_ut_azonosito nvarchar(50) NULL,
    penztar_folyo_azonosito nvarchar(50) NULL,
    penztar_nemfolyo_azonosito nvarchar(50) NULL,
    folyo_kivet_ossz decimal(19,4) NULL,
    nemfolyo_kivet_ossz decimal(19,4) NULL,
    folyo_bef_ossz decimal(19,4) NULL,
    nemfolyo_bef_ossz decimal(19,4) NULL,
    hpparam nvarchar(max) NULL
);
GO
IF OBJECT_ID(N'dbo.penzugy_eszk_mappak', N'U') IS NULL
CREATE TABLE dbo.penzugy_eszk_mappak (
    idoszak_azonosito smallint NOT NULL CONSTRAINT PK_penzugy_eszk_mappak PRIMARY KEY,
    napi_foralt smallint NULL,
    eszkozkategoriak_szama smallint NULL,
    peridejelzes nvarchar(50) NULL,
    hpparam nvarchar(max) NULL
);
GO

-- Staging tables of the XML imports (emptied with TRUNCATE before each load).
IF OBJECT_ID(N'dbo.partneraud', N'U') IS NULL
CREATE TABLE dbo.partneraud (
    partnerid int NOT NULL,
    nev nvarchar(max) NULL,
    kruserid int NULL,
    hatalyba datetime NULL,
    hkod nvarchar(50) NULL
);
GO
IF OBJECT_ID(N'dbo.munkaszamaud', N'U') IS NULL
CREATE TABLE dbo.munkaszamaud (
    nev nvarchar(100) NULL,
    megnev nvarchar(max) NULL,
    kruserid int NULL
);
GO
-- Import check tables: the partner number ending against the company's endings.
IF OBJECT_ID(N'dbo.tmp01', N'U') IS NULL
CREATE TABLE dbo.tmp01 (
    partnervege nvarchar(50) NULL,
    partnervege_ekod nvarchar(50) NULL,
    partnervege_kozi nvarchar(50) NULL,
    partnervege_us nvarchar(50) NULL
);
GO
IF OBJECT_ID(N'dbo.tmp01_u', N'U') IS NULL
CREATE TABLE dbo.tmp01_u (
    partnervege nvarchar(50) NULL,
    cegvege nvarchar(50) NULL,
    cegkulfvege nvarchar(50) NULL
);
GO
-- Report table t07 of the statistics import (written through the view sp_t07).
IF OBJECT_ID(N'dbo.sp_t07adatok', N'U') IS NULL
CREATE TABLE dbo.sp_t07adatok (
    t07szaksz nvarchar(50) NULL,
    t07fogalk nvarchar(max) NULL
);
GO

-- Posted rows with their deletion date: filled from kontirsav by the trigger tr_kontirsav_kontir
-- below; deldat 1900.01.01 marks a row that is not deleted.
IF OBJECT_ID(N'dbo.kontir', N'U') IS NULL
CREATE TABLE dbo.kontir (
    kulcs int NOT NULL CONSTRAINT PK_kontir PRIMARY KEY,
    idoszak_azonosito smallint NOT NULL,
    konyvtip smallint NULL,
    fiokkod int NULL,
    programkod int NULL,
    sorazonosito int NULL,
    s05 datetime NULL,
    s20 nvarchar(max) NULL,
    s25 nvarchar(max) NULL,
    s27 nvarchar(max) NULL,
    s30 nvarchar(max) NULL,
    s35 nvarchar(max) NULL,
    s40 nvarchar(max) NULL,
    s45 nvarchar(max) NULL,
    s50 nvarchar(max) NULL,
    s55 decimal(38,10) NULL,
    afatipid int NULL,
    s60 decimal(38,10) NULL,
    s65 decimal(38,10) NULL,
    s70 decimal(38,10) NULL,
    partnerid int NULL,
    s85 datetime NULL,
    s90 nvarchar(max) NULL,
    s95 nvarchar(max) NULL,
    devertek decimal(38,10) NULL,
    devrovnev nvarchar(max) NULL,
    kerekit decimal(38,10) NULL,
    afadat datetime NULL,
    arfolyam decimal(38,10) NULL,
    devarf nvarchar(max) NULL,
    bankid int NULL,
    fdat datetime NULL,
    pbiz nvarchar(max) NULL,
    afabais nvarchar(max) NULL,
    hivjell nvarchar(max) NULL,
    valos smallint NULL,
    kruserid int NULL,
    sorszam int NULL,
    kipontoz smallint NULL,
    bizonylatid int NOT NULL,
    vegleges smallint NULL,
    rogzdat datetime NULL,
    afagyujt nvarchar(max) NULL,
    devafa decimal(38,10) NULL,
    devnetto decimal(38,10) NULL,
    deldat datetime NOT NULL CONSTRAINT DF_kontir_deldat DEFAULT ('19000101'),
    srsz int NULL,
    fc int NULL,
    tart decimal(38,10) NULL,
    kov decimal(38,10) NULL,
    jelleg nvarchar(10) NULL
);
GO

-- Invoices and the ledger lines that reach them (payment reminders, balance notices).
IF OBJECT_ID(N'dbo.bekonten', N'U') IS NULL
CREATE TABLE dbo.bekonten (
    idoszak_azonosito smallint NOT NULL,
    kulcs int NOT NULL,
    fokonyvi nvarchar(50) NULL,
    partnerid int NULL,
    dbcr smallint NULL,
    szamlaszam int NULL
);
GO
IF OBJECT_ID(N'dbo.foszla', N'U') IS NULL
CREATE TABLE dbo.foszla (
    foszlaid int IDENTITY(1,1) NOT NULL CONSTRAINT PK_foszla PRIMARY KEY,
    foszlaisz nvarchar(50) NULL,
    fordatum datetime NULL,
    lejdatum datetime NULL,
    nevallis nvarchar(max) NULL,
    tartoss decimal(19,4) NULL
);
GO
IF OBJECT_ID(N'dbo.kartoteknyil', N'U') IS NULL
CREATE TABLE dbo.kartoteknyil (
    idoszakazonosito smallint NOT NULL,
    kulcs int NOT NULL,
    foszlaid int NULL,
    beanetto decimal(19,4) NULL,
    beaafa decimal(19,4) NULL,
    beaertek decimal(19,4) NULL,
    lid int NULL,
    lod int NULL
);
GO
IF OBJECT_ID(N'dbo.idoszaklezaras', N'U') IS NULL
CREATE TABLE dbo.idoszaklezaras (
    idoszak_azonosito smallint NOT NULL,
    lezaras_azonosito int NOT NULL
);
GO
IF OBJECT_ID(N'dbo.disztabla', N'U') IS NULL
CREATE TABLE dbo.disztabla (
    lezaras_azonosito int NOT NULL,
    honapid int NOT NULL
);
GO

-- Ledger master lists (p_fokonyv with the turnover function fszf).
IF OBJECT_ID(N'dbo.p_fokonyv', N'U') IS NULL
CREATE TABLE dbo.p_fokonyv (
    f01 nvarchar(50) NOT NULL,
    f02 nvarchar(max) NULL,
    f06 nvarchar(50) NULL,
    f07 nvarchar(50) NULL,
    f08 nvarchar(50) NULL,
    f09 nvarchar(50) NULL,
    f10 nvarchar(50) NULL,
    f11 nvarchar(50) NULL,
    f12 decimal(19,4) NULL,
    f13 int NOT NULL,
    f14 nvarchar(50) NULL,
    f15 nvarchar(50) NULL,
    f16 decimal(19,4) NULL,
    f17 decimal(19,4) NULL,
    f18 decimal(19,4) NULL,
    f19 nvarchar(10) NULL,
    f06k decimal(19,4) NOT NULL CONSTRAINT DF_p_fokonyv_f06k DEFAULT (0),
    f07k decimal(19,4) NOT NULL CONSTRAINT DF_p_fokonyv_f07k DEFAULT (0)
);
GO
IF OBJECT_ID(N'dbo.p_teteltervsor', N'U') IS NULL
CREATE TABLE dbo.p_teteltervsor (
    f05 decimal(19,4) NULL,
    c01 nvarchar(50) NULL
);
GO
IF OBJECT_ID(N'dbo.fokonyvitorzsertek', N'U') IS NULL
CREATE TABLE dbo.fokonyvitorzsertek (
    Azonosito int NOT NULL,
    AktualisErtek decimal(19,4) NULL,
    Ertek decimal(19,4) NULL,
    Kezdodatum datetime NULL,
    Zarodatum datetime NULL,
    Zar datetime NULL
);
GO
IF OBJECT_ID(N'dbo.kimaradtertek', N'U') IS NULL
CREATE TABLE dbo.kimaradtertek (
    HovaID int NOT NULL,
    EredetiErtek decimal(19,4) NULL,
    Ertek decimal(19,4) NULL
);
GO
IF OBJECT_ID(N'dbo.szamlatukorsegedlettabla', N'U') IS NULL
CREATE TABLE dbo.szamlatukorsegedlettabla (
    fsem_idoszak smallint NOT NULL,
    fsem_szamlaszam nvarchar(50) NOT NULL,
    fsem_hatalyevtol int NULL,
    fsem_deviza smallint NULL,
    fsem_bizonylatok nvarchar(max) NULL,
    fsem_devizanem nvarchar(10) NULL,
    fsem_ifoldnem nvarchar(50) NULL,
    fsem_ifoldneveu nvarchar(50) NULL,
    fsem_orszagkod nvarchar(3) NULL,
    fjszam nvarchar(50) NULL,
    factual nvarchar(50) NULL,
    modositas smallint NULL
);
GO
IF OBJECT_ID(N'dbo.joinedhpfokonyvtorzs', N'U') IS NULL
CREATE TABLE dbo.joinedhpfokonyvtorzs (
    rowid int NOT NULL CONSTRAINT PK_joinedhpfokonyvtorzs PRIMARY KEY,
    linkedhp int NULL,
    naplofokonyvitipus smallint NULL,
    allapot smallint NULL,
    fsorrend int NULL
);
GO
IF OBJECT_ID(N'dbo.txjoinedhpfokonyvtorzs', N'U') IS NULL
CREATE TABLE dbo.txjoinedhpfokonyvtorzs (
    rowid int NOT NULL,
    pagenum int NULL,
    f00 nvarchar(140) NULL,
    f01 nvarchar(140) NULL,
    f02 nvarchar(140) NULL,
    f03 nvarchar(140) NULL,
    f04 nvarchar(140) NULL,
    f05 nvarchar(140) NULL,
    f06 nvarchar(140) NULL,
    f07 nvarchar(140) NULL,
    f08 nvarchar(140) NULL,
    f09 nvarchar(140) NULL,
    afaoszlop smallint NULL,
    tartoss decimal(19,4) NULL,
    kovet decimal(19,4) NULL,
    izero int NULL,
    mit_naplozol nvarchar(50) NULL,
    urtip nvarchar(50) NULL
);
GO
IF OBJECT_ID(N'dbo.foga', N'U') IS NULL
CREATE TABLE dbo.foga (
    f01 nvarchar(50) NOT NULL,
    fonev nvarchar(max) NULL,
    fnev nvarchar(max) NULL,
    FJELLEG int NULL,
    FGER nvarchar(50) NULL,
    ffajta nvarchar(50) NULL,
    formatum nvarchar(50) NULL,
    fogalomtar nvarchar(max) NULL,
    fmertekegyseg nvarchar(20) NULL,
    fmegnevezes nvarchar(max) NULL,
    fegysegar decimal(19,4) NULL,
    forintertek decimal(19,4) NULL,
    bfogalom nvarchar(max) NULL,
    drhpkategoria nvarchar(50) NULL,
    drhpvalasztek nvarchar(50) NULL,
    drhpvalaszszam int NULL,
    drhprovnev nvarchar(max) NULL,
    hbizbizonyl nvarchar(50) NULL,
    hidegbizonyl nvarchar(50) NULL,
    hnummutat nvarchar(50) NULL
);
GO

-- Ledger of the inventory cards (monthly ledger master export, GettAllFokonyvitorzsertekHavibontasbanExcelhez).
IF OBJECT_ID(N'dbo.fokonyv', N'U') IS NULL
CREATE TABLE dbo.fokonyv (
    fk_id int IDENTITY(1,1) NOT NULL CONSTRAINT PK_fokonyv PRIMARY KEY,
    fk_azonosito nvarchar(50) NOT NULL,
    fk_fokod int NULL,
    szint int NULL,
    fl_id int NULL,
    fk_logo nvarchar(50) NULL
);
GO
IF OBJECT_ID(N'dbo.foko', N'U') IS NULL
CREATE TABLE dbo.foko (
    fk_kod int NOT NULL CONSTRAINT PK_foko PRIMARY KEY,
    Idoszak_ID int NOT NULL
);
GO
IF OBJECT_ID(N'dbo.fokonyvfelepites', N'U') IS NULL
CREATE TABLE dbo.fokonyvfelepites (
    fkg_id int NOT NULL CONSTRAINT PK_fokonyvfelepites PRIMARY KEY,
    szint int NULL
);
GO
IF OBJECT_ID(N'dbo.tetelek', N'U') IS NULL
CREATE TABLE dbo.tetelek (
    tetel_id int IDENTITY(1,1) NOT NULL CONSTRAINT PK_tetelek PRIMARY KEY,
    fkg_id int NULL,
    fk_ko int NULL,
    fk_tl int NOT NULL CONSTRAINT DF_tetelek_fk_tl DEFAULT (0),
    fk_vezekod nvarchar(50) NOT NULL CONSTRAINT DF_tetelek_fk_vezekod DEFAULT (''),
    fk_koltsegkozpont_id int NOT NULL CONSTRAINT DF_tetelek_fk_koltsegkozpont_id DEFAULT (0),
    fk_feladat_id int NOT NULL CONSTRAINT DF_tetelek_fk_feladat_id DEFAULT (0),
    fk_ev int NOT NULL CONSTRAINT DF_tetelek_fk_ev DEFAULT (0),
    fk_koltsegviselo_id int NOT NULL CONSTRAINT DF_tetelek_fk_koltsegviselo_id DEFAULT (0),
    fk_fokonyvkod int NOT NULL,
    FK_FEJ_ID int NOT NULL,
    fk_dnkod int NULL,
    fk_ft_id int NULL,
    kk_id int NULL,
    tetel_datum datetime NULL,
    dbeszumma decimal(19,4) NOT NULL CONSTRAINT DF_tetelek_dbeszumma DEFAULT (0),
    kreszumma decimal(19,4) NOT NULL CONSTRAINT DF_tetelek_kreszumma DEFAULT (0),
    dbszumma decimal(19,4) NOT NULL CONSTRAINT DF_tetelek_dbszumma DEFAULT (0),
    krszumma decimal(19,4) NOT NULL CONSTRAINT DF_tetelek_krszumma DEFAULT (0)
);
GO
IF OBJECT_ID(N'dbo.TETELFEJ', N'U') IS NULL
CREATE TABLE dbo.TETELFEJ (
    FEJ_ID int IDENTITY(1,1) NOT NULL CONSTRAINT PK_TETELFEJ PRIMARY KEY,
    fej_ar_id int NULL,
    fej_kvh_id int NULL,
    fej_kh_id int NULL,
    fej_euksz_id int NULL,
    fej_mo_id int NULL,
    fej_datum datetime NULL,
    fej_eszamp_teljdat datetime NULL,
    fej_konyv datetime NULL,
    fej_konyveles_vonalkod nvarchar(50) NULL,
    FEJ_FORRASBIZ_AZONOSITO nvarchar(50) NULL
);
GO
IF OBJECT_ID(N'dbo.penznem', N'U') IS NULL
CREATE TABLE dbo.penznem (
    pknem int NOT NULL CONSTRAINT PK_penznem PRIMARY KEY,
    DN_FAID int NULL
);
GO
IF OBJECT_ID(N'dbo.ARFOLYAMERTEK', N'U') IS NULL
CREATE TABLE dbo.ARFOLYAMERTEK (
    AR_ID int NOT NULL CONSTRAINT PK_ARFOLYAMERTEK PRIMARY KEY
);
GO
IF OBJECT_ID(N'dbo.KESZLETKARTON', N'U') IS NULL
CREATE TABLE dbo.KESZLETKARTON (
    KO_ID int NOT NULL CONSTRAINT PK_KESZLETKARTON PRIMARY KEY,
    KO_SORSZAM int NULL,
    AN_ID1 int NULL,
    AN_ID2 int NULL,
    AN_ID3 int NULL,
    KS_ID int NULL,
    FL_ID int NULL,
    FEL_ID int NULL,
    KVH_ID int NULL,
    MU_ID int NULL,
    KP_ID int NULL,
    KP_ID2 int NULL
);
GO
IF OBJECT_ID(N'dbo.keszletkartonkapcsolat', N'U') IS NULL
CREATE TABLE dbo.keszletkartonkapcsolat (
    kk_id int NOT NULL CONSTRAINT PK_keszletkartonkapcsolat PRIMARY KEY,
    KO_ID int NOT NULL
);
GO
IF OBJECT_ID(N'dbo.analitika', N'U') IS NULL
CREATE TABLE dbo.analitika (
    AN_ID int NOT NULL CONSTRAINT PK_analitika PRIMARY KEY,
    AN_AZONOSITO nvarchar(50) NULL,
    AN_MEGNEVEZES nvarchar(max) NULL
);
GO
IF OBJECT_ID(N'dbo.kapcsolat', N'U') IS NULL
CREATE TABLE dbo.kapcsolat (
    KP_ID int NOT NULL CONSTRAINT PK_kapcsolat PRIMARY KEY,
    KP_AZONOSITO nvarchar(50) NULL,
    KP_FAID int NULL,
    kp_invalidfrom datetime NULL,
    kp_invalidto datetime NULL
);
GO
IF OBJECT_ID(N'dbo.munkatipus', N'U') IS NULL
CREATE TABLE dbo.munkatipus (
    MU_ID int NOT NULL CONSTRAINT PK_munkatipus PRIMARY KEY,
    mu_azonosito nvarchar(50) NULL,
    MU_FAID int NULL,
    mu_invalidfrom datetime NULL,
    mu_invalidto datetime NULL
);
GO
IF OBJECT_ID(N'dbo.KONTIRROW', N'U') IS NULL
CREATE TABLE dbo.KONTIRROW (
    KONTIRROW_ID int IDENTITY(1,1) NOT NULL CONSTRAINT PK_KONTIRROW PRIMARY KEY,
    KK_ID int NULL,
    MU_ID int NULL,
    KP_ID int NULL,
    ev int NULL,
    honap int NULL,
    nap int NULL,
    ASSZORT int NULL,
    SPEC_ASSZORT int NULL,
    GLACCOUNTNO nvarchar(50) NULL,
    GLDBAMT decimal(19,4) NOT NULL CONSTRAINT DF_KONTIRROW_GLDBAMT DEFAULT (0),
    GLCREDAMT decimal(19,4) NOT NULL CONSTRAINT DF_KONTIRROW_GLCREDAMT DEFAULT (0),
    GLFLAG nvarchar(1) NULL,
    GLCREDMONTH int NULL
);
GO
IF OBJECT_ID(N'dbo.fanev', N'U') IS NULL
CREATE TABLE dbo.fanev (
    fa_ev int NOT NULL CONSTRAINT PK_fanev PRIMARY KEY,
    idoszak_id int NOT NULL
);
GO
IF OBJECT_ID(N'dbo.fokonyvtukridat', N'U') IS NULL
CREATE TABLE dbo.fokonyvtukridat (
    listakod int NOT NULL,
    BA_ACC nvarchar(50) NOT NULL,
    CONSTRAINT PK_fokonyvtukridat PRIMARY KEY (listakod, BA_ACC)
);
GO
IF OBJECT_ID(N'dbo.koltseghely', N'U') IS NULL
CREATE TABLE dbo.koltseghely (
    kh_id int NOT NULL CONSTRAINT PK_koltseghely PRIMARY KEY,
    kh_kod nvarchar(50) NULL
);
GO
IF OBJECT_ID(N'dbo.koltsegviselohely', N'U') IS NULL
CREATE TABLE dbo.koltsegviselohely (
    kvh_id int NOT NULL CONSTRAINT PK_koltsegviselohely PRIMARY KEY,
    kvh_kod nvarchar(50) NULL
);
GO
IF OBJECT_ID(N'dbo.euksz', N'U') IS NULL
CREATE TABLE dbo.euksz (
    euk_id int NOT NULL CONSTRAINT PK_euksz PRIMARY KEY,
    euk_szla nvarchar(50) NULL,
    idoszak_id int NULL
);
GO
IF OBJECT_ID(N'dbo.mozgasnem', N'U') IS NULL
CREATE TABLE dbo.mozgasnem (
    mo_id int NOT NULL CONSTRAINT PK_mozgasnem PRIMARY KEY,
    mo_kod nvarchar(10) NULL,
    idoszak_id int NULL
);
GO

-- Reference documents of a partner (GetAllHivbizonylat).
IF OBJECT_ID(N'dbo.partnertorzs', N'U') IS NULL
CREATE TABLE dbo.partnertorzs (
    id int NOT NULL CONSTRAINT PK_partnertorzs PRIMARY KEY,
    nev nvarchar(max) NULL,
    irsz nvarchar(10) NULL,
    partnerterulet int NULL
);
GO
IF OBJECT_ID(N'dbo.partnerterulet', N'U') IS NULL
CREATE TABLE dbo.partnerterulet (
    id int NOT NULL CONSTRAINT PK_partnerterulet PRIMARY KEY,
    kod int NULL
);
GO
IF OBJECT_ID(N'dbo.ip', N'U') IS NULL
CREATE TABLE dbo.ip (
    sorazonosito int NOT NULL CONSTRAINT PK_ip PRIMARY KEY,
    bizonylatkod int NULL,
    irsz_kodszam nvarchar(50) NULL,
    fsz nvarchar(50) NULL,
    partnersor int NULL
);
GO
IF OBJECT_ID(N'dbo.iz', N'U') IS NULL
CREATE TABLE dbo.iz (
    sorazonosito int NOT NULL CONSTRAINT PK_iz PRIMARY KEY,
    izipsor int NULL,
    bizonylatkod int NULL,
    irsz_kodszam nvarchar(50) NULL,
    eszlelesisorszam nvarchar(50) NULL,
    eszlelesisorszam2 nvarchar(50) NULL,
    gravityllat decimal(19,4) NULL,
    relativehumidity decimal(19,4) NULL,
    gravitysuly decimal(19,4) NULL,
    be varbinary(max) NULL
);
GO
IF OBJECT_ID(N'dbo.eszl', N'U') IS NULL
CREATE TABLE dbo.eszl (
    sorazonosito int NOT NULL CONSTRAINT PK_eszl PRIMARY KEY,
    eszlelesisorszam nvarchar(50) NULL,
    irszam nvarchar(10) NULL,
    regisztraciosh int NULL
);
GO
IF OBJECT_ID(N'dbo.regisztracios_hat', N'U') IS NULL
CREATE TABLE dbo.regisztracios_hat (
    id int NOT NULL CONSTRAINT PK_regisztracios_hat PRIMARY KEY,
    nev nvarchar(max) NULL
);
GO
IF OBJECT_ID(N'dbo.re', N'U') IS NULL
CREATE TABLE dbo.re (
    izsor int NOT NULL
);
GO

-- Selections and codes of the job number / cost centre / cost bearer lists (Munkaszamlista1Sql).
IF OBJECT_ID(N'dbo.k4', N'U') IS NULL
CREATE TABLE dbo.k4 (
    name nvarchar(100) NULL,
    value nvarchar(100) NULL,
    kombinaciosmezo nvarchar(100) NULL,
    sorrend int NULL,
    nezoaktiv nvarchar(1) NULL
);
GO
IF OBJECT_ID(N'dbo.kiv_kv_mt', N'U') IS NULL
CREATE TABLE dbo.kiv_kv_mt (
    listakod int NOT NULL,
    kruserid int NOT NULL,
    fbonttip int NULL,
    munkaszam nvarchar(100) NULL,
    kombinacio nvarchar(100) NULL,
    felbaktiv nvarchar(1) NULL
);
GO
IF OBJECT_ID(N'dbo.kiv_kv_mtnem', N'U') IS NULL
CREATE TABLE dbo.kiv_kv_mtnem (
    kombinacio nvarchar(100) NOT NULL
);
GO
IF OBJECT_ID(N'dbo.kiv_kv_khnem', N'U') IS NULL
CREATE TABLE dbo.kiv_kv_khnem (
    kombinacio nvarchar(100) NOT NULL
);
GO
IF OBJECT_ID(N'dbo.kiv_kv_kv', N'U') IS NULL
CREATE TABLE dbo.kiv_kv_kv (
    listakod int NOT NULL,
    kruserid int NOT NULL,
    koltsegviselo nvarchar(100) NULL,
    kombinacio nvarchar(100) NULL,
    kvktgvaktiv nvarchar(1) NULL
);
GO
IF OBJECT_ID(N'dbo.kiv_kv_kvnem', N'U') IS NULL
CREATE TABLE dbo.kiv_kv_kvnem (
    kombinacio nvarchar(100) NOT NULL
);
GO
IF OBJECT_ID(N'dbo.lot_uscodes', N'U') IS NULL
CREATE TABLE dbo.lot_uscodes (
    lotuscode nvarchar(100) NOT NULL,
    Name nvarchar(max) NULL,
    fokonyviszam nvarchar(50) NULL
);
GO

-- Ledger lines of the settlement summary (sav) and its collecting patterns.
IF OBJECT_ID(N'dbo.sav', N'U') IS NULL
CREATE TABLE dbo.sav (
    azonos2 nvarchar(100) NULL,
    drcr nvarchar(1) NULL,
    zosszeg decimal(19,4) NULL,
    forrasbizonszamlaszam nvarchar(50) NULL,
    forrasbizonszamlaszamgyujtve nvarchar(50) NULL,
    konyvelesdat datetime NULL,
    leiras nvarchar(max) NULL,
    megjegyzes nvarchar(max) NULL
);
GO
IF OBJECT_ID(N'dbo.betujelgyujto1', N'U') IS NULL
CREATE TABLE dbo.betujelgyujto1 (
    likevalue nvarchar(100) NOT NULL
);
GO

-- Membership statistics list (statlista): users chosen for a list, frames and rows valid by month.
IF OBJECT_ID(N'dbo.kruserkijelol', N'U') IS NULL
CREATE TABLE dbo.kruserkijelol (
    Listakod int NOT NULL,
    kruserid int NOT NULL,
    CONSTRAINT PK_kruserkijelol PRIMARY KEY (Listakod, kruserid)
);
GO
IF OBJECT_ID(N'dbo.keret', N'U') IS NULL
CREATE TABLE dbo.keret (
    id int NOT NULL,
    kezdohonap int NULL,
    veghonap int NULL,
    csoport5 int NULL
);
GO
IF OBJECT_ID(N'dbo.ksor', N'U') IS NULL
CREATE TABLE dbo.ksor (
    Id int NOT NULL,
    kruserid int NULL,
    GReaT int NULL,
    Bold int NULL,
    occid nvarchar(50) NULL,
    occnev nvarchar(max) NULL,
    occnyit tinyint NULL,
    vnem int NULL,
    useredit int NULL,
    csoport5 int NULL,
    sorszam int NULL,
    ksekszam int NULL,
    kezdohonap int NULL,
    veghonap int NULL
);
GO
IF OBJECT_ID(N'dbo.Kontir_TagsagiJogviszony', N'U') IS NULL
CREATE TABLE dbo.Kontir_TagsagiJogviszony (
    File_Azonosito nvarchar(50) NULL,
    File_Azonosito2 nvarchar(50) NULL,
    Leiras nvarchar(max) NULL,
    occid nvarchar(50) NULL,
    Alszint int NULL,
    Felszint int NULL,
    Elotag int NULL
);
GO

-- VAT analysis of the sales documents (vsafaanallistasqlosszeallit).
IF OBJECT_ID(N'dbo.vty8', N'U') IS NULL
CREATE TABLE dbo.vty8 (
    azonosito int NOT NULL CONSTRAINT PK_vty8 PRIMARY KEY,
    azure int NULL,
    bonszam nvarchar(50) NULL,
    partner nvarchar(max) NULL,
    afakulcs decimal(19,4) NULL,
    szladat datetime NULL,
    elszdat datetime NULL,
    nettoarsum decimal(19,4) NULL,
    adertek decimal(19,4) NULL,
    afafokonyv nvarchar(50) NULL
);
GO
IF OBJECT_ID(N'dbo.az0002', N'U') IS NULL
CREATE TABLE dbo.az0002 (
    azonosito int NOT NULL CONSTRAINT PK_az0002 PRIMARY KEY,
    viszkontir int NULL,
    avdh_nepper int NULL,
    szamkiadas int NULL,
    viszmod int NULL,
    viszaf int NULL
);
GO
IF SCHEMA_ID(N'afa') IS NULL EXEC (N'CREATE SCHEMA afa');
GO
IF OBJECT_ID(N'afa.bev0002t2_2_2', N'U') IS NULL
CREATE TABLE afa.bev0002t2_2_2 (
    aadosz nvarchar(50) NULL
);
GO

-- Exported NAV parameter tables (NAVParam2Xml) and the history of their day parameters.
IF OBJECT_ID(N'dbo.Hitel', N'U') IS NULL
CREATE TABLE dbo.Hitel (
    cegkod nvarchar(50) NOT NULL,
    iroda_azonosito int NULL
);
GO
IF OBJECT_ID(N'dbo.naphistory', N'U') IS NULL
CREATE TABLE dbo.naphistory (
    azonosito int NOT NULL,
    datum nvarchar(50) NULL,
    ev int NOT NULL,
    param nvarchar(50) NOT NULL,
    ertek int NOT NULL
);
GO
-- The account list's run counters (SQLseged_2012v2) and the kinds of its items (prgws.tablistype).
IF OBJECT_ID(N'dbo.dat0007', N'U') IS NULL
CREATE TABLE dbo.dat0007 (
    minid int NOT NULL CONSTRAINT PK_dat0007 PRIMARY KEY,
    azonosito int NOT NULL
);
GO
IF OBJECT_ID(N'dbo.dat0007m', N'U') IS NULL
CREATE TABLE dbo.dat0007m (
    mintid int NOT NULL,
    miazon int NOT NULL,
    minose int NOT NULL,
    mindb int NOT NULL,
    CONSTRAINT PK_dat0007m PRIMARY KEY (mintid, miazon)
);
GO
IF OBJECT_ID(N'dbo.listtipus_bevetel', N'U') IS NULL
CREATE TABLE dbo.listtipus_bevetel (azon int NOT NULL CONSTRAINT PK_listtipus_bevetel PRIMARY KEY, nev nvarchar(100) NULL);
GO
IF OBJECT_ID(N'dbo.listtipus_kiadas', N'U') IS NULL
CREATE TABLE dbo.listtipus_kiadas (azon int NOT NULL CONSTRAINT PK_listtipus_kiadas PRIMARY KEY, nev nvarchar(100) NULL);
GO
-- Keeps kontir in step with kontirsav: new and changed rows are copied (srsz from sorszam, 0 when it
-- is not set; tart/kov from the T/K side s20 of the gross s60), a deleted row stays with its deletion
-- time in deldat.
CREATE OR ALTER TRIGGER dbo.tr_kontirsav_kontir ON dbo.kontirsav
AFTER INSERT, UPDATE, DELETE
AS
BEGIN
    SET NOCOUNT ON;
    UPDATE k SET deldat = GETDATE()
    FROM dbo.kontir k
    JOIN deleted d ON d.kulcs = k.kulcs
    WHERE NOT EXISTS (SELECT 1 FROM inserted i WHERE i.kulcs = d.kulcs);

    MERGE dbo.kontir AS k
    USING inserted AS i ON k.kulcs = i.kulcs
    WHEN MATCHED THEN
        UPDATE SET
            idoszak_azonosito = i.idoszak_azonosito, konyvtip = i.konyvtip, fiokkod = i.fiokkod,
            programkod = i.programkod, sorazonosito = i.sorazonosito, s05 = i.s05, s20 = i.s20,
            s25 = i.s25, s27 = i.s27, s30 = i.s30, s35 = i.s35, s40 = i.s40, s45 = i.s45, s50 = i.s50,
            s55 = i.s55, afatipid = i.afatipid, s60 = i.s60, s65 = i.s65, s70 = i.s70,
            partnerid = i.partnerid, s85 = i.s85, s90 = i.s90, s95 = i.s95, devertek = i.devertek,
            devrovnev = i.devrovnev, kerekit = i.kerekit, afadat = i.afadat, arfolyam = i.arfolyam,
            devarf = i.devarf, bankid = i.bankid, fdat = i.fdat, pbiz = i.pbiz, afabais = i.afabais,
            hivjell = i.hivjell, valos = i.valos, kruserid = i.kruserid, sorszam = i.sorszam,
            kipontoz = i.kipontoz, bizonylatid = i.bizonylatid, vegleges = i.vegleges,
            rogzdat = i.rogzdat, afagyujt = i.afagyujt, devafa = i.devafa, devnetto = i.devnetto,
            srsz = ISNULL(i.sorszam, 0), tart = CASE WHEN i.s20 = N'T' THEN i.s60 ELSE 0 END,
            kov = CASE WHEN i.s20 = N'K' THEN i.s60 ELSE 0 END
    WHEN NOT MATCHED THEN
        INSERT (kulcs, idoszak_azonosito, konyvtip, fiokkod, programkod, sorazonosito, s05, s20,
            s25, s27, s30, s35, s40, s45, s50, s55, afatipid, s60, s65, s70, partnerid, s85, s90, s95,
            devertek, devrovnev, kerekit, afadat, arfolyam, devarf, bankid, fdat, pbiz, afabais,
            hivjell, valos, kruserid, sorszam, kipontoz, bizonylatid, vegleges, rogzdat, afagyujt,
            devafa, devnetto, srsz, tart, kov)
        VALUES (i.kulcs, i.idoszak_azonosito, i.konyvtip, i.fiokkod, i.programkod, i.sorazonosito,
            i.s05, i.s20, i.s25, i.s27, i.s30, i.s35, i.s40, i.s45, i.s50, i.s55, i.afatipid, i.s60,
            i.s65, i.s70, i.partnerid, i.s85, i.s90, i.s95, i.devertek, i.devrovnev, i.kerekit,
            i.afadat, i.arfolyam, i.devarf, i.bankid, i.fdat, i.pbiz, i.afabais, i.hivjell, i.valos,
            i.kruserid, i.sorszam, i.kipontoz, i.bizonylatid, i.vegleges, i.rogzdat, i.afagyujt,
            i.devafa, i.devnetto, ISNULL(i.sorszam, 0),
            CASE WHEN i.s20 = N'T' THEN i.s60 ELSE 0 END, CASE WHEN i.s20 = N'K' THEN i.s60 ELSE 0 END);
END
GO
/* ---------------------------------------------------------------------------------------------
   3. Views: the names under which the program's SQL reads the tables above.
   --------------------------------------------------------------------------------------------- */

-- Partners as the posting searches and lists read them (pnev = name, szekhely = seat address).
CREATE OR ALTER VIEW dbo.partnerek AS
SELECT p.partnerid, ISNULL(p.megnev, LTRIM(RTRIM(ISNULL(p.nev1, N'') + N' ' + ISNULL(p.nev2, N'')))) AS pnev,
       p.adoszam, p.euadoszam,
       LTRIM(RTRIM(ISNULL(p.irsz + N' ', N'') + ISNULL(p.telepules + N', ', N'') + ISNULL(p.utca + N' ', N'')
           + ISNULL(p.kozterjell + N' ', N'') + ISNULL(p.hazszam, N''))) AS szekhely
FROM dbo.partner p;
GO

-- Periods under their short name.
CREATE OR ALTER VIEW dbo.ido AS
SELECT idoszak_azonosito, idoszak_nev, idoszak_kezdete, idoszak_vege, hasznalt
FROM dbo.idoszak;
GO

-- VAT rates by id (azonosito), as the chart of accounts list joins them; idfk is the rate's id.
CREATE OR ALTER VIEW dbo.afakulcs AS
SELECT afatipid AS azonosito, afatipid AS idfk, afa, afakulcs AS kulcs, afatipusid, ervkezd, akttol, aktig
FROM dbo.afatip;
GO

-- Report table t07 under the name the import writes (sp_ + table name).
CREATE OR ALTER VIEW dbo.sp_t07 AS
SELECT t07szaksz, t07fogalk FROM dbo.sp_t07adatok;
GO

-- Lines of the VAT return forms in use from October 2020 (forms refreshed from 2020.10.01), with
-- every column of apeh_ael and the export's own names: form type, office and question type (the
-- line kind) for the day-parameter filter.
CREATE OR ALTER VIEW dbo.kt_v_export_apeh_afa_okt20_tol AS
SELECT a.azon, a.nyomtip_azon, a.afakulcsok, a.ertekesit, a.gyujtokodok, a.megnevezes, a.nemkellafa,
       a.sorfajta, a.sorrend, a.CELAT, a.ROVATAZON, a.ROVATTIPUSA, a.megjegyzes,
       a.nyomtip_azon AS NyomtvanyTipus,
       0 AS iroda_azonosito, CAST(a.sorfajta AS int) AS comp_rovat_kerdes_tipus_azonosito
FROM dbo.apeh_ael a
JOIN dbo.apeh_nyt n ON n.nyomtip_azon = a.nyomtip_azon
WHERE n.nyomtip_friss >= '20201001';
GO

/* ---------------------------------------------------------------------------------------------
   4. Functions the program's SQL calls.
   --------------------------------------------------------------------------------------------- */

-- The value of a day parameter (e.g. VIRTUAL_RECORD) of a record: the latest entry of naphistory
-- up to year @ev for the record and date/period key @datum (an entry without datum holds for every
-- key); 0 when there is none.
CREATE OR ALTER FUNCTION dbo.get_naphistory_param (@azonosito int, @datum nvarchar(50), @ev int, @param nvarchar(50))
RETURNS int
AS
BEGIN
    RETURN ISNULL((SELECT TOP (1) h.ertek
                   FROM dbo.naphistory h
                   WHERE h.azonosito = @azonosito AND h.param = @param AND h.ev <= @ev
                     AND (h.datum IS NULL OR h.datum = @datum)
                   ORDER BY h.ev DESC, CASE WHEN h.datum IS NULL THEN 1 ELSE 0 END), 0);
END
GO

-- Ledger turnover (főkönyvi számla forgalom) of the period's posted rows between two dates, per
-- account f06: debit turnover f16 (T side) and credit turnover f20 (K side) of the gross s60, with
-- the contra account f09 and book type f12. Type '8' breaks the turnover down by the cost centre
-- f07 and cost bearer f08 of the rows' breakdowns (felbontas_kont); any other type gives one row
-- per account with f07 = f08 = ''.
CREATE OR ALTER FUNCTION dbo.fszf (@tipus nvarchar(10), @idoszak_azonosito smallint, @datumtol datetime, @datumig datetime)
RETURNS TABLE
AS
RETURN
SELECT CAST(k.s25 AS nvarchar(50)) AS f06,
       CASE WHEN @tipus = N'8' THEN ISNULL(CAST(f.kh_kod AS nvarchar(50)), N'') ELSE N'' END AS f07,
       CASE WHEN @tipus = N'8' THEN ISNULL(CAST(f.kv_kod AS nvarchar(50)), N'') ELSE N'' END AS f08,
       CAST(k.s27 AS nvarchar(50)) AS f09,
       k.konyvtip AS f12,
       SUM(CASE WHEN k.s20 = N'T' THEN ISNULL(f.f_ertek, ISNULL(k.s60, 0)) ELSE 0 END) AS f16,
       SUM(CASE WHEN k.s20 = N'K' THEN ISNULL(f.f_ertek, ISNULL(k.s60, 0)) ELSE 0 END) AS f20
FROM dbo.kontirsav k
LEFT JOIN dbo.felbontas_kont f ON @tipus = N'8' AND f.kulcs = k.kulcs
WHERE k.idoszak_azonosito = @idoszak_azonosito AND k.s05 >= @datumtol AND k.s05 <= @datumig
GROUP BY CAST(k.s25 AS nvarchar(50)),
         CASE WHEN @tipus = N'8' THEN ISNULL(CAST(f.kh_kod AS nvarchar(50)), N'') ELSE N'' END,
         CASE WHEN @tipus = N'8' THEN ISNULL(CAST(f.kv_kod AS nvarchar(50)), N'') ELSE N'' END,
         CAST(k.s27 AS nvarchar(50)), k.konyvtip;
GO

-- The VAT return line (sor, the apeh_ael order number) of each sales document of vty8 dated
-- between the two days: the first line by order of the sales (@ertekesit = 1) or purchase side
-- whose rate list (afakulcsok, comma or semicolon separated) holds the document's VAT rate.
CREATE OR ALTER FUNCTION dbo.TESZT_AFASORHATAROZO (@ertekesit int, @datumtol datetime, @datumig datetime)
RETURNS TABLE
AS
RETURN
SELECT v.azonosito AS dtemp, s.sor
FROM dbo.vty8 v
CROSS APPLY (SELECT TOP (1) CAST(a.sorrend AS int) AS sor
             FROM dbo.apeh_ael a
             CROSS APPLY STRING_SPLIT(REPLACE(ISNULL(a.afakulcsok, N''), N';', N','), N',') k
             WHERE a.ertekesit = @ertekesit AND LTRIM(RTRIM(k.value)) <> N''
               AND TRY_CAST(LTRIM(RTRIM(k.value)) AS decimal(19,4)) = v.afakulcs
             ORDER BY a.sorrend) s
WHERE v.szladat >= @datumtol AND v.szladat <= @datumig;
GO

/* ---------------------------------------------------------------------------------------------
   5. Procedures the program executes.
   --------------------------------------------------------------------------------------------- */

-- Open documents of the partners' current accounts (folyószámla): posted rows of a partner with a
-- document number (s35); a document is open while its balance (T side plus, K side minus, of the
-- gross s60) is not zero, and overdue when its payment deadline (s85) has passed.
CREATE OR ALTER VIEW dbo.folyoszamla_bizonylatok AS
SELECT k.partnerid, CAST(k.s35 AS nvarchar(450)) AS bsz,
       SUM(CASE WHEN k.s20 = N'K' THEN -ISNULL(k.s60, 0) ELSE ISNULL(k.s60, 0) END) AS egyenleg,
       MAX(k.s85) AS esedekes
FROM dbo.kontirsav k
WHERE k.partnerid IS NOT NULL AND ISNULL(k.s35, N'') <> N''
GROUP BY k.partnerid, CAST(k.s35 AS nvarchar(450));
GO

-- Partners to list on the current account statement (id = partnerid, ertek = name): @N1 the
-- partner, @N2 0 for that partner alone (0 as @N1 for every partner) or else every partner from
-- @N1 on, @N3 1 to take open documents not yet due as well, 0 for the overdue ones only.
CREATE OR ALTER PROCEDURE dbo.spfolyoszamla @N1 int, @N2 int, @N3 int
AS
BEGIN
    SET NOCOUNT ON;
    SELECT p.partnerid AS id, p.partnerid, p.pnev AS ertek
    FROM dbo.partnerek p
    WHERE ((@N2 = 0 AND (@N1 = 0 OR p.partnerid = @N1)) OR (@N2 <> 0 AND p.partnerid >= @N1))
      AND EXISTS (SELECT 1 FROM dbo.folyoszamla_bizonylatok b
                  WHERE b.partnerid = p.partnerid AND b.egyenleg <> 0
                    AND (@N3 = 1 OR b.esedekes < CAST(GETDATE() AS date)))
    ORDER BY p.pnev, p.partnerid;
END
GO

-- The lines of partner @N1's open documents in date order (@N2, @N3 as for spfolyoszamla, @N4
-- the partner the list was asked for): each posted line (elojel +1 for T, -1 for K), then per
-- document one 'kiegyenlítetlen tétel' row with its open balance and deadline (elojel 0). Every
-- column of Folyoszamlalistaclass is returned.
CREATE OR ALTER PROCEDURE dbo.spsfolyoszamlabizonylatokdatumsorrendben @N1 int, @N2 int, @N3 int, @N4 int
AS
BEGIN
    SET NOCOUNT ON;
    WITH nyitott AS (
        SELECT b.partnerid, b.bsz, b.egyenleg, b.esedekes
        FROM dbo.folyoszamla_bizonylatok b
        WHERE b.partnerid = @N1 AND b.egyenleg <> 0
          AND (@N3 = 1 OR b.esedekes < CAST(GETDATE() AS date))
          AND ((@N2 = 0 AND (@N4 = 0 OR @N1 = @N4)) OR (@N2 <> 0 AND @N1 >= @N4))
    ), sorok AS (
        SELECT k.partnerid, n.bsz, N'könyvelt tétel' AS tipus, k.s05, k.s85 AS eskelt, k.s45, k.s55,
               ISNULL(k.s60, 0) AS br, CASE WHEN k.s20 = N'K' THEN -1 ELSE 1 END AS elojel,
               k.kulcs, k.sorszam, k.konyvtip, k.s20, k.s25, k.s50, k.s65, k.hivjell, k.devertek,
               k.devrovnev, k.arfolyam, k.rogzdat
        FROM dbo.kontirsav k
        JOIN nyitott n ON n.partnerid = k.partnerid AND n.bsz = CAST(k.s35 AS nvarchar(450))
        UNION ALL
        SELECT n.partnerid, n.bsz, N'kiegyenlítetlen tétel', n.esedekes, n.esedekes, NULL, NULL,
               n.egyenleg, 0, 0, 0, CAST(0 AS smallint), NULL, NULL, NULL, NULL, NULL, NULL,
               NULL, NULL, NULL
        FROM nyitott n
    )
    SELECT CAST(NULL AS nvarchar(1)) AS aa, CAST(s.s55 AS nvarchar(50)) AS afakod,
           CAST(s.br AS decimal(19,4)) AS ar, CAST(s.arfolyam AS decimal(19,6)) AS arfolyam,
           CAST(s.kulcs AS nvarchar(20)) AS azon, s.rogzdat AS bdat, ISNULL(s.sorszam, 0) AS bizszam,
           CAST(s.s25 AS nvarchar(50)) AS bk, CAST(NULL AS nvarchar(1)) AS bonyolsz,
           CAST(s.br AS decimal(19,4)) AS br, s.bsz, CAST(s.s20 AS nvarchar(10)) AS btip,
           CAST(NULL AS nvarchar(1)) AS cikkid, 0 AS csid, CAST(NULL AS nvarchar(1)) AS csoport,
           CAST(NULL AS nvarchar(1)) AS e2, s.elojel, s.eskelt,
           CAST(s.br AS decimal(19,4)) AS esszeg, CAST(ISNULL(s.s65, 0) AS decimal(19,4)) AS et,
           CAST(ISNULL(s.devertek, 0) AS decimal(19,4)) AS eurosszeg,
           CAST(NULL AS nvarchar(1)) AS fizmodok, CAST(NULL AS nvarchar(1)) AS fizmodsz, 0 AS fokonyv,
           CAST(s.s25 AS nvarchar(50)) AS folyoszamla, 0 AS fotip, CAST(s.hivjell AS nvarchar(50)) AS hv,
           CAST(NULL AS nvarchar(1)) AS k2, CAST(NULL AS nvarchar(1)) AS k22, CAST(NULL AS nvarchar(1)) AS k3,
           s.s05 AS kdat, CAST(NULL AS nvarchar(1)) AS keltsor, CAST(NULL AS nvarchar(1)) AS konyveles,
           ISNULL(s.konyvtip, CAST(0 AS smallint)) AS konyvtip, CAST(NULL AS nvarchar(1)) AS kper,
           CAST(NULL AS nvarchar(1)) AS kulfoldi, CAST(s.s50 AS nvarchar(max)) AS megjegyzes,
           CAST(ISNULL(s.s65, 0) AS decimal(19,4)) AS nb, CAST(NULL AS nvarchar(1)) AS ne,
           p.pnev AS neve, CAST(NULL AS nvarchar(1)) AS nevtol, CAST(NULL AS nvarchar(1)) AS np,
           CAST(NULL AS nvarchar(1)) AS o5, CAST(NULL AS nvarchar(1)) AS oszior, s.partnerid,
           CAST(NULL AS nvarchar(1)) AS r4nev, CAST(NULL AS nvarchar(1)) AS r5nev,
           CAST(NULL AS nvarchar(1)) AS rback, CAST(NULL AS nvarchar(1)) AS rmnev, p.pnev AS rnev,
           CAST(NULL AS nvarchar(1)) AS rv, s.s05, s.bsz AS s35, CAST(s.s45 AS nvarchar(max)) AS s45,
           CAST(s.s55 AS decimal(19,4)) AS s55, CAST(NULL AS nvarchar(1)) AS sor,
           ISNULL(s.sorszam, 0) AS sorszam, CAST(NULL AS nvarchar(1)) AS sssztol,
           CAST(ROW_NUMBER() OVER (ORDER BY s.s05, s.bsz, s.elojel DESC, s.kulcs) AS int) AS ssz,
           CAST(NULL AS nvarchar(1)) AS st, CAST(NULL AS nvarchar(1)) AS stor, 0 AS stype,
           CAST(NULL AS nvarchar(1)) AS stype2, 0 AS sz, CAST(NULL AS datetime) AS szbe,
           CAST(NULL AS nvarchar(1)) AS szver, CAST(NULL AS nvarchar(1)) AS teljescikkszam,
           CAST(NULL AS nvarchar(1)) AS [téma], 0 AS tip, s.tipus, CAST(NULL AS datetime) AS tltes,
           CAST(NULL AS nvarchar(1)) AS v3, CAST(s.devrovnev AS nvarchar(10)) AS valutanem
    FROM sorok s
    JOIN dbo.partnerek p ON p.partnerid = s.partnerid
    ORDER BY s.s05, s.bsz, s.elojel DESC, s.kulcs;
END
GO

-- Deletes a partner with its group links, customer cards, contacts, sites and list selections;
-- @result 1 when deleted, 0 when postings or documents still refer to it.
CREATE OR ALTER PROCEDURE dbo.partner_torol @partnerid int, @result int OUTPUT
AS
BEGIN
    SET NOCOUNT ON;
    SET XACT_ABORT ON;
    IF EXISTS (SELECT 1 FROM dbo.kontirsav WHERE partnerid = @partnerid)
       OR EXISTS (SELECT 1 FROM dbo.kontirsavr WHERE partnerid = @partnerid)
       OR EXISTS (SELECT 1 FROM dbo.kontirsavhp WHERE partnerid = @partnerid)
       OR EXISTS (SELECT 1 FROM dbo.dokumentumok WHERE partnerid = @partnerid)
    BEGIN
        SET @result = 0;
        RETURN;
    END
    BEGIN TRANSACTION;
    DELETE FROM dbo.pcsop WHERE partnerid = @partnerid;
    DELETE FROM dbo.partnerkulsoid WHERE partnerid = @partnerid;
    DELETE FROM dbo.pkontakt WHERE partnerid = @partnerid;
    DELETE FROM dbo.telephely WHERE partnerid = @partnerid;
    DELETE FROM dbo.kivpartner WHERE partnerid = @partnerid;
    DELETE FROM dbo.partner WHERE partnerid = @partnerid;
    SET @result = CASE WHEN @@ROWCOUNT > 0 THEN 1 ELSE 0 END;
    COMMIT TRANSACTION;
END
GO

-- Deletes a user group with its rights; @rtn 1 when deleted, 0 while users belong to it.
CREATE OR ALTER PROCEDURE dbo.usergroup_torol @krusergroupid int, @rtn smallint OUTPUT
AS
BEGIN
    SET NOCOUNT ON;
    SET XACT_ABORT ON;
    IF EXISTS (SELECT 1 FROM dbo.kruser WHERE krusergroupid = @krusergroupid)
    BEGIN
        SET @rtn = 0;
        RETURN;
    END
    BEGIN TRANSACTION;
    DELETE FROM dbo.krgrjog WHERE krusergroupid = @krusergroupid;
    DELETE FROM dbo.krusergroup WHERE krusergroupid = @krusergroupid;
    SET @rtn = CASE WHEN @@ROWCOUNT > 0 THEN 1 ELSE 0 END;
    COMMIT TRANSACTION;
END
GO

-- Deletes a partner group; @ret 1 when deleted, 0 while partners belong to it.
CREATE OR ALTER PROCEDURE dbo.pcsoptip_torol @pcstipid int, @ret int OUTPUT
AS
BEGIN
    SET NOCOUNT ON;
    IF EXISTS (SELECT 1 FROM dbo.pcsop WHERE pcstipid = @pcstipid)
    BEGIN
        SET @ret = 0;
        RETURN;
    END
    DELETE FROM dbo.pcsoptip WHERE pcstipid = @pcstipid;
    SET @ret = CASE WHEN @@ROWCOUNT > 0 THEN 1 ELSE 0 END;
END
GO

-- Puts a partner into a group (@add 1; @prim 1 makes it the partner's only primary group) or takes
-- it out (@add 0); @result 1 when done, 0 when the group or the membership does not exist.
CREATE OR ALTER PROCEDURE dbo.pcsop_tool @partnerid int, @pcstipid int, @prim smallint, @add smallint, @result smallint OUTPUT
AS
BEGIN
    SET NOCOUNT ON;
    SET XACT_ABORT ON;
    SET @result = 0;
    IF @add = 1
    BEGIN
        IF NOT EXISTS (SELECT 1 FROM dbo.pcsoptip WHERE pcstipid = @pcstipid) RETURN;
        BEGIN TRANSACTION;
        IF @prim = 1
            UPDATE dbo.pcsop SET prim = 0 WHERE partnerid = @partnerid AND pcstipid <> @pcstipid;
        IF EXISTS (SELECT 1 FROM dbo.pcsop WHERE partnerid = @partnerid AND pcstipid = @pcstipid)
            UPDATE dbo.pcsop SET prim = @prim WHERE partnerid = @partnerid AND pcstipid = @pcstipid;
        ELSE
            INSERT INTO dbo.pcsop (partnerid, pcstipid, prim) VALUES (@partnerid, @pcstipid, @prim);
        COMMIT TRANSACTION;
        SET @result = 1;
    END
    ELSE
    BEGIN
        DELETE FROM dbo.pcsop WHERE partnerid = @partnerid AND pcstipid = @pcstipid;
        IF @@ROWCOUNT > 0 SET @result = 1;
    END
END
GO

-- Changes a user's password when the old one matches (an empty old password matches a user
-- without one); @retval 1 when changed, 0 otherwise.
CREATE OR ALTER PROCEDURE dbo.passwordmodi @kruserid int, @jelszoregi nvarchar(max), @jelszouj nvarchar(max), @retval smallint OUTPUT
AS
BEGIN
    SET NOCOUNT ON;
    UPDATE dbo.kruser SET jelszo = NULLIF(@jelszouj, N'')
    WHERE kruserid = @kruserid
      AND (jelszo = @jelszoregi OR (jelszo IS NULL AND ISNULL(@jelszoregi, N'') = N''));
    SET @retval = CASE WHEN @@ROWCOUNT = 1 THEN 1 ELSE 0 END;
END
GO

-- Empties a table after emptying, recursively, every table whose foreign keys refer to it.
CREATE OR ALTER PROCEDURE dbo.delete_with_foreign_keys_recursive @table_name sysname
AS
BEGIN
    SET NOCOUNT ON;
    DECLARE @id int = OBJECT_ID(@table_name, N'U'), @child nvarchar(300), @sql nvarchar(max);
    IF @id IS NULL
    BEGIN
        RAISERROR (N'No table %s.', 16, 1, @table_name);
        RETURN;
    END
    DECLARE gyerekek CURSOR LOCAL FAST_FORWARD FOR
        SELECT DISTINCT QUOTENAME(OBJECT_SCHEMA_NAME(fk.parent_object_id)) + N'.' + QUOTENAME(OBJECT_NAME(fk.parent_object_id))
        FROM sys.foreign_keys fk
        WHERE fk.referenced_object_id = @id AND fk.parent_object_id <> @id;
    OPEN gyerekek;
    FETCH NEXT FROM gyerekek INTO @child;
    WHILE @@FETCH_STATUS = 0
    BEGIN
        EXEC dbo.delete_with_foreign_keys_recursive @table_name = @child;
        FETCH NEXT FROM gyerekek INTO @child;
    END
    CLOSE gyerekek;
    DEALLOCATE gyerekek;
    SET @sql = N'DELETE FROM ' + QUOTENAME(OBJECT_SCHEMA_NAME(@id)) + N'.' + QUOTENAME(OBJECT_NAME(@id)) + N';';
    EXEC sys.sp_executesql @sql;
END
GO

-- The first user group (1: every right) and its first user, who signs in as admin / admin.
IF NOT EXISTS (SELECT 1 FROM dbo.krusergroup)
BEGIN
    SET IDENTITY_INSERT dbo.krusergroup ON;
    INSERT INTO dbo.krusergroup (krusergroupid, ugnev) VALUES (1, N'Rendszergazdák');
    SET IDENTITY_INSERT dbo.krusergroup OFF;
END
IF NOT EXISTS (SELECT 1 FROM dbo.kruser)
    INSERT INTO dbo.kruser (accnev, jelszo, krusernev, krusergroupid) VALUES (N'admin', N'admin', N'Rendszergazda', 1);
GO
