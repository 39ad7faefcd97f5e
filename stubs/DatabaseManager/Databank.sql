-- Empty schema of the host's databanks for the DatabaseHelper2 stand-in: every database file gets all tables.
-- Declared types pick the .NET column types: INT is Int32, INTEGER Int64, DOUBLE Double, BIT Boolean, TEXT String.

-- Default databank ("")
CREATE TABLE [TubeTypes] ([type] INT, [Vendor] TEXT, [units] INT, [fpm] DOUBLE, [Materials] TEXT);
-- SELECT Tubes.*, TubeTypes.* must put Materials at ordinal 18 (SearchLowFinTubesViewModel).
CREATE TABLE [Tubes] ([tubeID] INTEGER, [tubeType] INT, [tubeOD] DOUBLE, [tubeWallThickness] DOUBLE, [finPitch] DOUBLE,
    [finHeight] DOUBLE, [finThickness] DOUBLE, [tubeRootDiameter] DOUBLE, [tubeThicknessUnderFins] DOUBLE,
    [FinSectionID] DOUBLE, [AreaAo] DOUBLE, [AreaAi] DOUBLE, [AoAi] DOUBLE, [CatalogueNo] TEXT);
CREATE TABLE [Manufacturers] ([ManufacturerID] INTEGER PRIMARY KEY, [ManufacturerName] TEXT);
CREATE TABLE [Plates] ([PlateID] INTEGER PRIMARY KEY, [ManufacturerID] INT, [PlateCode] TEXT,
    [HorPortdistance] DOUBLE, [VertPortDistance] DOUBLE, [PlateThickness] DOUBLE, [CompPlatePitch] DOUBLE,
    [PortDiameter] DOUBLE, [FlowWidthBetweengaskets] DOUBLE, [Areaofplates] DOUBLE, [NoOfPlatesForArea] INT, [UnitSystem] INT);
CREATE TABLE [ChevronAngles] ([PlateID] INT, [ChevronAngle] DOUBLE);
CREATE TABLE [BJACChemDBIndex] ([BID] TEXT, [DID] TEXT, [Name] TEXT, [Formula] TEXT, [Synonym] TEXT, [SearchName] TEXT, [MW] DOUBLE);
-- ASME{year} and ASME{year} Metric (year 2019 here; add other years alike), JIS, EN
CREATE TABLE [ASME2019] ([BJACNo] INT, [BJACMatName] TEXT, [BJACMatClass] INT, [BJACMatType] INT,
    [LimitsVIII1] DOUBLE, [LimitsVIII2] DOUBLE, [Composition] TEXT, [ProductForm] TEXT, [SpecNo] TEXT, [Grade] TEXT,
    [UNSNo] TEXT, [Class] TEXT, [Size] TEXT, [PNo] TEXT, [GroupNo] TEXT, [ExtPresCharNo] TEXT, [Table] TEXT,
    [PageNo] TEXT, [LineNo] TEXT, [MinTensilStrength] TEXT, [MinYieldStrength] TEXT, [MeanStress] TEXT,
    [Notes] TEXT, [Addenda] TEXT);
CREATE TABLE [ASME2019 Metric] ([BJACNo] INT, [BJACMatName] TEXT, [BJACMatClass] INT, [BJACMatType] INT,
    [LimitsVIII1] DOUBLE, [LimitsVIII2] DOUBLE, [Composition] TEXT, [ProductForm] TEXT, [SpecNo] TEXT, [Grade] TEXT,
    [UNSNo] TEXT, [Class] TEXT, [Size] TEXT, [PNo] TEXT, [GroupNo] TEXT, [ExtPresCharNo] TEXT, [Table] TEXT,
    [PageNo] TEXT, [LineNo] TEXT, [MinTensilStrength] TEXT, [MinYieldStrength] TEXT, [MeanStress] TEXT,
    [Notes] TEXT, [Addenda] TEXT);
CREATE TABLE [JIS] ([BJACNo] INT, [BJACMatName] TEXT, [BJACMatClass] INT, [BJACMatType] INT);
CREATE TABLE [EN] ([BJACNo] INT, [BJACMatName] TEXT, [BJACMatClass] INT, [BJACMatType] INT);
-- Result-form navigator tables: GetNavPrefix(app) + app
CREATE TABLE [NavTasc] ([ID] INT, [Output] BIT, [Caption] TEXT);
CREATE TABLE [NavTeams] ([ID] INT, [Output] BIT, [Caption] TEXT);
CREATE TABLE [NavAcol] ([ID] INT, [Output] BIT, [Caption] TEXT);
CREATE TABLE [NavFire] ([ID] INT, [Output] BIT, [Caption] TEXT);
CREATE TABLE [NavAple] ([ID] INT, [Output] BIT, [Caption] TEXT);
CREATE TABLE [NavPlateFin] ([ID] INT, [Output] BIT, [Caption] TEXT);
CREATE TABLE [NavCoilWound] ([ID] INT, [Output] BIT, [Caption] TEXT);

-- PlateUserDB.MDF: Manufacturers, Plates, ChevronAngles as above

-- UOM.MDF: PQCategory and one tbl<Category> per category (the categories the code names; add others alike)
CREATE TABLE [PQCategory] ([Category] TEXT PRIMARY KEY, [US] TEXT, [SI] TEXT, [Metric] TEXT, [User1] TEXT, [User2] TEXT, [User3] TEXT);
CREATE TABLE [tblTemperature] ([ID] INT PRIMARY KEY, [Unit] TEXT, [Equivalent Value] DOUBLE, [Decimal] INT);
CREATE TABLE [tblTemperatureHigh] ([ID] INT PRIMARY KEY, [Unit] TEXT, [Equivalent Value] DOUBLE, [Decimal] INT);
CREATE TABLE [tblCurrency] ([ID] INT PRIMARY KEY, [Unit] TEXT, [Equivalent Value] DOUBLE, [Decimal] INT);
CREATE TABLE [tblCurrency2] ([ID] INT PRIMARY KEY, [Unit] TEXT, [Equivalent Value] DOUBLE, [Decimal] INT);
CREATE TABLE [tblCurrencyOld] ([ID] INT PRIMARY KEY, [Unit] TEXT, [Equivalent Value] DOUBLE, [Decimal] INT);
CREATE TABLE [tblCurrencyUnit] ([ID] INT PRIMARY KEY, [Unit] TEXT, [Equivalent Value] DOUBLE, [Decimal] INT);

-- EnhancedSurfaces.mdf
CREATE TABLE [ShellSideIDs] ([ID] INTEGER PRIMARY KEY AUTOINCREMENT, [Name] TEXT, [Identification] TEXT);
CREATE TABLE [TubeSideIDs] ([ID] INTEGER PRIMARY KEY AUTOINCREMENT, [Name] TEXT, [Identification] TEXT);
CREATE TABLE [ShellSideData] ([ID] INT, [Re] TEXT, [Co] TEXT, [F] TEXT);
CREATE TABLE [TubeSideData] ([ID] INT, [Re] TEXT, [Co] TEXT, [F] TEXT);

-- FrequentUseComponents.MDF
CREATE TABLE [Chemical_Set1] ([Name] TEXT, [Formula] TEXT, [SearchName] TEXT, [MW] DOUBLE);
CREATE TABLE [Material_Set1] ([NameLong] TEXT, [MatClass] INT, [MatType] INT, [BJACNo] TEXT);
CREATE VIEW [Material_Set1 Metric] AS SELECT * FROM [Material_Set1];

-- MaterialDBIndex.MDF: ASME/CODAP/ADM (installed copy), User (customised copy), each with a Metric twin
CREATE TABLE [ASME] ([NameLong] TEXT, [MatClass] INT, [MatType] INT, [BJACNo] TEXT);
CREATE TABLE [ASME Metric] ([NameLong] TEXT, [MatClass] INT, [MatType] INT, [BJACNo] TEXT);
CREATE TABLE [CODAP] ([NameLong] TEXT, [MatClass] INT, [MatType] INT, [BJACNo] TEXT);
CREATE TABLE [CODAP Metric] ([NameLong] TEXT, [MatClass] INT, [MatType] INT, [BJACNo] TEXT);
CREATE TABLE [ADM] ([NameLong] TEXT, [MatClass] INT, [MatType] INT, [BJACNo] TEXT);
CREATE TABLE [ADM Metric] ([NameLong] TEXT, [MatClass] INT, [MatType] INT, [BJACNo] TEXT);
CREATE TABLE [User] ([NameLong] TEXT, [MatClass] INT, [MatType] INT, [BJACNo] TEXT);
CREATE TABLE [User Metric] ([NameLong] TEXT, [MatClass] INT, [MatType] INT, [BJACNo] TEXT);
