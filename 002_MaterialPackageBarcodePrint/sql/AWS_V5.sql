-- Tables of the materials/package database AWS_V5 (the central database has the same ones).
CREATE TABLE [dbo].[t_BAS_Parts] (
    [id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [PartNo] nvarchar(50) NOT NULL,
    [PartName] nvarchar(100) NULL,
    [PartType] int NOT NULL
);

CREATE TABLE [dbo].[t_SYS_WordBank] (
    [wordCode] nvarchar(50) NOT NULL,
    [wordName] nvarchar(100) NULL,
    [wordGroup] nvarchar(50) NOT NULL
);

CREATE TABLE [dbo].[t_MFG_MaterialPackage] (
    [id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [PackageNo] nvarchar(50) NOT NULL,
    [MaterialTotalWeight] decimal(18,3) NULL,
    [LeastsoakTime] int NULL,
    [UseEquipment] nvarchar(100) NULL,
    [GrindFrequency] int NULL,
    [StandardGrindFineness] nvarchar(50) NULL
);

CREATE TABLE [dbo].[t_MFG_MaterialPackageEntry] (
    [PackageID] int NOT NULL,
    [MaterialNo] nvarchar(50) NOT NULL,
    [MaterialWeight] decimal(18,3) NULL,
    [UpdateTime] datetime NULL
);

CREATE TABLE [dbo].[t_MFG_PackageLotNum] (
    [id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [PackageID] int NULL,
    [PackageNo] nvarchar(50) NULL,
    [PackageLotNum] nvarchar(50) NOT NULL,
    [PackageWeight] decimal(18,3) NULL,
    [SoakTime] int NULL,
    [GrindFineness] decimal(18,3) NULL,
    [PackageUser] nvarchar(50) NULL,
    [Notes] nvarchar(200) NULL,
    [IsPrint] bit NOT NULL DEFAULT 0,
    [IsUpload] bit NOT NULL DEFAULT 0,
    [CreateTime] datetime NULL DEFAULT getdate()
);

CREATE TABLE [dbo].[t_MFG_PackageLotNumEntry] (
    [id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [PackageLotNum] nvarchar(50) NOT NULL,
    [MaterialNo] nvarchar(50) NULL,
    [MaterialWeight] decimal(18,3) NULL,
    [WeighingValue] decimal(18,3) NULL,
    [MaterialLotNum] nvarchar(50) NULL,
    [CreateTime] datetime NULL DEFAULT getdate()
);

CREATE TABLE [dbo].[t_MFG_TotalPackageLotNum] (
    [id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [TotalPackageNo] nvarchar(50) NOT NULL,
    [TotalPackageLotNum] nvarchar(50) NOT NULL,
    [TotalWeight] decimal(18,3) NULL,
    [IsPrint] bit NOT NULL DEFAULT 0,
    [IsUpload] bit NOT NULL DEFAULT 0,
    [CreateTime] datetime NULL DEFAULT getdate()
);

CREATE TABLE [dbo].[t_MFG_TotalPackageLotNumEntry] (
    [id] int IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [TotalPackageLotNum] nvarchar(50) NOT NULL,
    [PackageLotNum] nvarchar(50) NOT NULL,
    [PackageWeight] decimal(18,3) NULL,
    [CreateTime] datetime NULL DEFAULT getdate()
);

-- Part types, as GetMaterials names them.
INSERT INTO [dbo].[t_SYS_WordBank] ([wordCode], [wordName], [wordGroup]) VALUES ('0', N'原料', 'PartType');
INSERT INTO [dbo].[t_SYS_WordBank] ([wordCode], [wordName], [wordGroup]) VALUES ('1', N'总料包', 'PartType');
