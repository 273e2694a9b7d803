-- Schema of the sorter database read by the LorleDex client (MariaDB 10.x / MySQL 5.7+).
-- Load into an existing, selected database, e.g.:  mysql --default-character-set=utf8mb4 sorter < schema.sql
-- Every table has an auto-increment id: the framework counts rows with count(id) and
-- deletes/updates by id. recordDate is DATETIME everywhere (HOUR(), LEFT(), DATE_FORMAT() and
-- range compares run on it). No seed rows.

SET NAMES utf8mb4;

-- 扫描记录 (TableBarcodeSlotsInfo / DaoBarcodeSlotsInfo), 无信息统计 (TableScanNoInfoReport / DaoScanInfo),
-- 错误分析 (TableErrorReport: barcode lookup)
CREATE TABLE IF NOT EXISTS tt_zenlalin_scanned_info (
    id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    barcode VARCHAR(128) NULL,
    platId INT NULL,
    slotsFlag INT NULL COMMENT '0 = 有信息, 1 = 无信息',
    slots VARCHAR(255) NULL COMMENT 'slot list',
    logicSlot VARCHAR(255) NULL,
    bussinessType VARCHAR(64) NULL,
    recvSlotsDate DATETIME NULL,
    recordDate DATETIME NULL,
    KEY idx_scanned_info_recordDate (recordDate),
    KEY idx_scanned_info_barcode (barcode)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- 上件记录 (TablePacketOn / DaoPacketOn), 供件效率（历史）(TablePackOnByPlatExtenReport / DaoPackOnInfoExtend),
-- 按日统计 (TablePackOnByMonth / DaoPackOnByMonth), 每日峰值 (TableMaxPackOnByDay / DaoMaxPackOnByDay),
-- 间隔统计 (TableThrouputByHourReport / DaoThruputGeneral), 错误分析 (TableErrorReport: barcode lookup)
CREATE TABLE IF NOT EXISTS tt_zenlalin_packet_on (
    id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    barcode VARCHAR(128) NULL,
    carId INT NULL,
    platId INT NULL,
    platMode INT NULL,
    recordDate DATETIME NULL,
    KEY idx_packet_on_recordDate (recordDate),
    KEY idx_packet_on_barcode (barcode)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- 落格记录 (TablePacketOff / DaoPacketOff), 收容统计 (TableDroppedOffByPlatReport / DaoPackOffInfo),
-- 错误分析 (TableErrorReport: barcode lookup)
CREATE TABLE IF NOT EXISTS tt_zenlalin_packet_off (
    id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    barcode VARCHAR(128) NULL,
    platId INT NULL,
    carId INT NULL,
    platMode INT NULL,
    logicSlot VARCHAR(255) NULL,
    slotSource VARCHAR(64) NULL,
    destinationCode VARCHAR(255) NULL COMMENT '''|''-joined slot list, ''0'' = none',
    droppedSlot VARCHAR(64) NULL,
    droppedErrorCode INT NOT NULL DEFAULT 0 COMMENT '0 正常, 1 无信息, 2 超时 (TableErrorReport converts it to int)',
    interceptFlag INT NULL COMMENT '1 正常, 2 拦截',
    obrNumber INT NULL,
    turnNumber INT NULL,
    plcId INT NULL,
    plcDeflection VARCHAR(64) NULL,
    droppedTimeStamp DATETIME NULL,
    bindUUID VARCHAR(64) NULL,
    recordDate DATETIME NULL,
    KEY idx_packet_off_recordDate (recordDate),
    KEY idx_packet_off_barcode (barcode)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- 锁格记录 (TableSlotPackage "集包" / DaoSlotPackage)
CREATE TABLE IF NOT EXISTS tt_zenlalin_slot_pack (
    id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    slotId VARCHAR(64) NULL,
    packageNum INT NULL,
    slotFlag INT NULL,
    packCode VARCHAR(64) NULL,
    recordDate DATETIME NULL
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- 补码记录 (TableVideoComplement / DaoVideoComplement); the barcode column is spelled barCode here
CREATE TABLE IF NOT EXISTS tt_zenlalin_video_result (
    id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    barCode VARCHAR(128) NULL,
    carId INT NULL,
    platId INT NULL,
    slots VARCHAR(255) NULL,
    result VARCHAR(64) NULL,
    cpFlag VARCHAR(64) NULL,
    recordDate DATETIME NULL
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- 设备信息 (TableMachineInfo / DaoMachineInfo)
CREATE TABLE IF NOT EXISTS tt_zenlalin_machine_status (
    id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    machineIp VARCHAR(64) NULL,
    machineName VARCHAR(128) NULL,
    machineStatus VARCHAR(64) NULL,
    recordDate DATETIME NULL
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- 收容设置 (TableTrashSlotsInfo / DaoTrashSlotsInfo): add inserts slotId, typeId, typeName only
CREATE TABLE IF NOT EXISTS tt_trash_slots (
    id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    slotId VARCHAR(64) NULL,
    typeId INT NULL COMMENT '1 无信息, 2 锁格超时, 3 禁上传',
    typeName VARCHAR(64) NULL,
    recordDate DATETIME NULL DEFAULT CURRENT_TIMESTAMP
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- 供件效率（1周）(TablePackOnByPlatReport / DaoPackOnInfo)
CREATE TABLE IF NOT EXISTS tt_efficiency_minute (
    id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    platId INT NULL,
    efficiencyNum INT NULL,
    recordDate DATETIME NULL
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- Sort error codes (ErrorCodeDef.Init -> dictionaryExcepCode, GetFailReason)
CREATE TABLE IF NOT EXISTS tb_exception_code (
    id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    exceptionCode INT NOT NULL,
    exceptionReason VARCHAR(255) NULL
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- Infeed failure codes (ErrorCodeDef.Init -> dictionaryInfeedExcepCode, GetInfeedFailReason)
CREATE TABLE IF NOT EXISTS tb_infeed_fail_code (
    id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    exceptionCode INT NOT NULL,
    exceptionReason VARCHAR(255) NULL
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;
